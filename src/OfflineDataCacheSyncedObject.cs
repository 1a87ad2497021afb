/*
 * Sync result listing the ids of queued offline requests the server processed.
 */
using System.Collections.Generic;
using Priberen.MobileFramework;

public class OfflineDataCacheSyncedObject : SyncObjectResponse
{
	public List<string>		requestIds;
}
