/*
 * Sync response holding balancing data, game data and the result of the offline-request sync.
 */
using Priberen.MobileFramework;

public class GameSyncRequestResponse : PMFNetResponseData
{
	public GameBalancingDataObject		GameBalancing;
	public GameSyncDataObject			GameData;
	public OfflineDataCacheSyncedObject	offline_data;
}
