using System;
using Priberen.MobileFramework;

/// <summary>
/// The shared send of beginGame and finishGame: online, the answer's messages go to the inbox before
/// ResponseReceived; offline, the request is queued in the offline cache and counts as answered at
/// once, without data.
/// </summary>
public abstract class GameRequest<TData, TResponse>
	where TData : PMFNetRequestData
	where TResponse : PMFNetResponseData
{
	public event Action<bool, TResponse> ResponseReceived;

	/// <summary>
	/// The server's error code for the last answer (0 when it succeeded or was queued offline).
	/// </summary>
	public int Error { get; private set; }

	protected void Send(string action, TData data, Func<TResponse, ResponseMessageList> messages)
	{
		if (OnlineRequestSwitch.UseOnlineRequest)
		{
			var request = new PMFNetRequest<TData, TResponse>(action, response =>
			{
				if (response.Success)
				{
					ClientHandler.Instance.UpdateMessages(messages(response.Data));
				}
				Error = response.Error;
				NotifyResponse(response.Success, response.Data);
			}, data);
			request.Send();
		}
		else
		{
			OfflineDataCache.Instance.AddRequest(action, data);
			new GameDataSync();
			Error = 0;
			NotifyResponse(true, null);
		}
	}

	void NotifyResponse(bool success, TResponse data)
	{
		if (ResponseReceived != null)
		{
			ResponseReceived(success, data);
		}
	}
}
