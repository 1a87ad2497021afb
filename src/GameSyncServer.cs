/*
 * Sync server that records the client time of each outgoing sync request. It later stamps that
 * time and a session onto returned game-data objects.
 */
using Priberen.MobileFramework;

public class GameSyncServer : SyncServer<GameSyncRequestResponse>
{
	int							lastSyncClientTime = 0;

	public GameSyncServer() : base(null){}

	protected override void PreSendProcess(SyncRequestData data)
	{
		lastSyncClientTime = data.ClientTime;
	}
	
	protected override void PreProcessResponse(string session, SyncObjectResponse responseObject)
	{
		if(responseObject is GameSyncDataObject)
		{
			var objectResponse = responseObject as GameSyncDataObject;
			// A null or empty session falls back to the stored game session.
			objectResponse.session = string.IsNullOrEmpty(session) ? GameData.Instance.Session : session;
			objectResponse.lastSyncClientTime = lastSyncClientTime;//store client geberated time to determine in GameData unsyncedTime
		}
	}
}
