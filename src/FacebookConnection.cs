/*
 * Links a Facebook login to the game's server account. Add stores a question handler and a result
 * callback, subscribes to three FacebookManager events and starts a login with read permissions.
 * The first event to fire unsubscribes all three and passes success or failure to loginCallback.
 * On success, handleConnect skips all work if the current access token is the one last attached;
 * otherwise handleLogin asks the server for the save tied to that token. Depending on the user id
 * returned and on the handler's answers, the Facebook account is either attached to the current
 * user (connectAccount) or the game switches to the Facebook user's own account and session
 * (loginAccount).
 */
using Priberen.MobileFramework;
using System;

public class FacebookConnection
{
    /// <summary>
    /// Questions asked when the token belongs to another save: ShouldLoadSavegame is asked first,
    /// and ShouldUseSavegame only after it answers false.
    /// </summary>
    public interface FBUserRequest
    {
        void ShouldUseSavegame(Action<bool> useSavegame);
        void ShouldLoadSavegame(ResponseSaveInfo saveInfo, Action<bool> loadSavegame);
    }

    /// <summary>
    /// Default handler that answers false to both questions, so a save conflict ends with the
    /// callback receiving false.
    /// </summary>
    private class NullFBUserRequest : FBUserRequest
    {
        public NullFBUserRequest()
        {
        }

        public void ShouldUseSavegame(Action<bool> useSavegame)
        {
            useSavegame(false);
        }

        public void ShouldLoadSavegame(ResponseSaveInfo saveInfo, Action<bool> loadSavegame)
        {
            loadSavegame(false);
        }
    }

    /// <summary>
    /// Server request name used by handleLogin to fetch the save that belongs to a token.
    /// </summary>
    public const string GetSaveInfoRequest = "getSaveInfo";
    
    /// <summary>
    /// Set by Add and read and cleared by loginCallback, so one login attempt hands its result to
    /// one callback.
    /// </summary>
    private Action<bool> m_loginCallback;

    /// <summary>
    /// Token last attached by a successful connectAccount, cleared when that request fails;
    /// loginAccount does not set it.
    /// </summary>
    private string m_lastConnectedAccessToken;
    private bool m_init;

    public FacebookConnection()
    {
        UserRequestHandler = new NullFBUserRequest();
    }

    public FBUserRequest UserRequestHandler { get; set; }

    public string LastConnectedAccesToken
    {
        get { return m_lastConnectedAccessToken; }
    }

    /// <summary>
    /// Repeat calls return early, so FacebookCombo.init runs at most once per instance.
    /// </summary>
    public void Init()
    {
        if ( m_init )
        {
            return;
        }

        FacebookCombo.init ();

        m_init = true;
    }

    /// <summary>
    /// Each of the three event handlers removes all three subscriptions so later Facebook events do
    /// not re-enter this flow.
    /// </summary>
    void reauthorizationSucceededEvent()
    {
        FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
        FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
        FacebookManager.loginFailedEvent -= loginFailedEvent;

        loginCallback( true );
    }

    void loginFailedEvent( Prime31.P31Error obj )
    {
        FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
        FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
        FacebookManager.loginFailedEvent -= loginFailedEvent;
        
        loginCallback( false );
    }

    void sessionOpenedEvent()
    {
        FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
        FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
        FacebookManager.loginFailedEvent -= loginFailedEvent;

        loginCallback(true);
    }

    /// <summary>
    /// The callback is taken and the field cleared before any network step, so a new Add during
    /// those steps keeps its own callback.
    /// </summary>
    private void loginCallback( bool success )
    {
        Action<bool> callback = m_loginCallback;
        m_loginCallback = null;

        if (success)
        {
            handleConnect( (noError) => { callback( noError ); } );
        }
        else if ( callback != null )
        {
            callback( false );
        }
    }

    /// <summary>
    /// Replaces UserRequestHandler and the pending callback, then waits for one of the subscribed
    /// events to report the login result.
    /// </summary>
    public void Add( FBUserRequest userRequestHandling, Action<bool> successCallback)
    {
        UserRequestHandler = userRequestHandling;

        m_loginCallback = successCallback;

        FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
        FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
        FacebookManager.loginFailedEvent += loginFailedEvent;
        
        FacebookCombo.loginWithReadPermissions(new string[]{ "public_profile", "user_friends" } );
    }

    /// <summary>
    /// A token equal to the last attached one succeeds at once with no server request; a new or
    /// changed token goes through handleLogin.
    /// </summary>
    private void handleConnect( Action<bool> callback)
    {
        if ( m_lastConnectedAccessToken != null && FacebookCombo.getAccessToken().Equals( m_lastConnectedAccessToken ) )
        {
            callback ( true );
            return;
        }
        
		handleLogin( callback );
    }

    private void connectAccount( Action<bool> callback )
    {
        UnityEngine.Debug.Log( "Connecting Facebook account" );
        // Attaches the account to the current user; a null response counts as failure and forgets
        // the stored token.
        ClientHandler.Instance.Connection.Add( "Facebook", FacebookCombo.getAccessToken(), string.Empty, (error, response) =>
        {
			if ( response == null )
			{
				m_lastConnectedAccessToken = null;
				callback(false);
				return;
			}

			m_lastConnectedAccessToken = FacebookCombo.getAccessToken();
			callback(true);
		}, string.Empty );
    }

    private void handleLogin( Action<bool> callback )
    {
        PMFRequestAccountAuthentication request = new PMFRequestAccountAuthentication();
        request.AccountType = "Facebook";
        request.AuthenticationInfo.Add( "AccessToken", FacebookCombo.getAccessToken( ) );
        PMFNetRequest<PMFRequestAccountAuthentication, ResponseSaveInfo> login = new PMFNetRequest<PMFRequestAccountAuthentication, ResponseSaveInfo>(
            GetSaveInfoRequest, (PMFNetResponse<ResponseSaveInfo, PMFRequestAccountAuthentication> response) =>
		{
			if ( !response.Success )
			{
				callback( false );
				return;
			}

			// User id "0" or the current user's own id means no other save is tied to the token,
			// so it is attached directly.
			if ( response.Data.UserId.Equals( "0" ) || response.Data.UserId.Equals( PMF.Instance.ActiveUser.UserId ) )
			{
                connectAccount(callback);
                return;
			}

            // Another user's save exists: the handler decides between loading it, keeping the
            // current save, or giving up.
            UserRequestHandler.ShouldLoadSavegame(response.Data, (loadSavegame) =>
            {
                if (loadSavegame)
                {
                    loginAccount(callback);
                    return;
                }

                UserRequestHandler.ShouldUseSavegame((useSavegame) =>
                {
                    if (useSavegame)
                    {
                        connectAccount(callback);
                        return;
                    }

                    callback(false);
                });
            });
		}, request );
		login.Send();
    }

    /// <summary>
    /// Logs in as the Facebook user's account, then replaces the framework session and GameData
    /// session with the returned one.
    /// </summary>
    private void loginAccount(Action<bool> callback)
    {
        PMFRequestAccountAuthentication fbLogin = new PMFRequestAccountAuthentication();
		fbLogin.AccountType = "Facebook";
		fbLogin.AuthenticationInfo.Add( "AccessToken", FacebookCombo.getAccessToken( ) );
       
        PMFNetRequest<PMFRequestAccountAuthentication, PMFNoResponseData> loginRequest = new PMFNetRequest<PMFRequestAccountAuthentication, PMFNoResponseData>(
			"pmf_account_login",
            (PMFNetResponse<PMFNoResponseData, PMFRequestAccountAuthentication> response) =>
            {
    			if ( !response.Success )
    			{
    				callback( false );
    				return;
    			}
                
                // Clearing doLogin makes WorldMapPreLoader skip its own login once on its next
                // run.
                WorldMapPreLoader.doLogin = false;
                FacebookLoginHandler.Instance.LoggedIn = true;
                PMF.Instance.SetCustomLogin( true );
                
                // The guest token is dropped once the game has a Facebook-backed session.
                PMFCredStore.ClearGuestToken();
                GameData.Instance.UpdateSession( response.Session );

                PMF.Instance.ActiveSession = new PMFSession( response.Session, false );
                
                // The caller of Add hears of success once the new session is in place.
                UnityEngine.Debug.Log ("Successfully logged in");
                callback( true );
            }, fbLogin);
		loginRequest.Send();
    }
}
