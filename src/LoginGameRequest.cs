/*
 * Builds login data and sends the login action from the constructor, keeping the data's client
 * time. The callback stores the response and copies that client time into it on success. On
 * failure it logs the error and raises every code except 14 as a critical error.
 */
using Priberen.MobileFramework;

public class LoginGameRequest
{
	const string			LoginRequestAction = "loginGame";
	
	int						lastSyncClientTime;

	public LoginGameRequest()
	{
		Response = null;
		LoginGameData request = new LoginGameData();
		lastSyncClientTime = request.ClientTime;

		PMFNetRequest<PMFNetRequestData, LoginGameResponse> checkLoginState
			= new PMFNetRequest<PMFNetRequestData, LoginGameResponse>(LoginRequestAction, HandleResponse, request);
		checkLoginState.Send();
	}
	
	public bool Done
	{
		get { return(Response != null); }
	}
	
	public PMFNetResponse<LoginGameResponse, PMFNetRequestData> Response
	{
		get;
		private set;
	}

	private void HandleResponse(PMFNetResponse<LoginGameResponse, PMFNetRequestData> response)
	{
		// Stored before the success check, so Done also becomes true for failed responses.
		Response = response;
		
		if(response.Success)
		{
			response.Data.LastSyncClientTime = lastSyncClientTime;//store client geberated time to determine in GameData unsyncedTime
		}
		else
		{
			HandleError(response.Error);
		}
	}
	
	private void HandleError(int error)
	{
		PMF.Log("Error in loginGame request.", PMFLogLevel.Error);
		
		switch(error)
		{
			case(14):
				// no critical error
				break;
			
			default:
				ClientErrorHandler.Instance.ThrowCriticalError(LoginRequestAction, error, false);
				break;
		}
	}
}
