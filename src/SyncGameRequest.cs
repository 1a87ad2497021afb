/*
 * Callers should check IsAvailable before calling Send. The flag is false from Send until the
 * response handler runs. Send itself never checks the flag. Each send refreshes the payload's time
 * data, so LastSyncClientTime reports the timestamp of the latest send. The outcome goes to the
 * constructor's callback as a success flag and the reply data.
 */
using System;
using Priberen.MobileFramework;

/// <summary>
/// Handles a sync game request
/// </summary>
public class SyncGameRequest
{
    private const string Action = "syncGame";

    private SyncGameData data = new SyncGameData();
    private bool isSyncing = false;
    
    private Action<bool, SyncGameResponse> ResponseReceived;

    public SyncGameRequest(Action<bool,SyncGameResponse> ResponseCallback)
    {
        this.ResponseReceived = ResponseCallback;
    }

    public bool IsAvailable { get { return !isSyncing; } }
    public int LastSyncClientTime { get { return this.data.ClientTime; } }

    public void Send()
    {
        isSyncing = true;
        data.Refresh();
        
        var request = new PMFNetRequest<SyncGameData, SyncGameResponse>(
            Action,
            this.HadleResponse,
            this.data
        );
        request.Send();
    }

    /// <summary>
    /// Clears the busy flag before invoking the callback, so the callback may start another sync
    /// straight away.
    /// </summary>
    private void HadleResponse(PMFNetResponse<SyncGameResponse, SyncGameData> response)
    {
        isSyncing = false;
        this.ResponseReceived(response.Success, response.Data);
    }
}
