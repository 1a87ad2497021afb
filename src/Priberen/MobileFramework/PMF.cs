using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Priberen.MobileFramework
{
	public enum PMFLogLevel
	{
		Error,
		Verbose
	}

	/// <summary>
	/// The framework's singleton: holds the session and login state, runs the requests (it hosts
	/// their coroutines) and raises the framework's events. The object carrying it is placed where
	/// the program starts; it survives scene loads.
	/// </summary>
	public class PMF : MonoBehaviour
	{
		public const string CreateGuestAccountRequest = "pmf_create_guest_account";
		public const string AccountLoginRequest = "pmf_account_login";
		const string SettingsResource = "PMFSettings";

		static PMF m_instance;
		static string m_serverAddress;

		public static event Action OnPMFCreation;

		public event Action OnUserIdChange;
		public event Action<object> OnSync;
		public event Action<string> OnNetworkError;
		public event Action<string, int> OnRequestError;
		public event Action LoggedIn;
		public event Action LoggedOut;
		public event Action OnRegistration;

		readonly Dictionary<string, int> m_pendingRequests = new Dictionary<string, int>();
		bool m_relogPossible;
		bool m_customLogin;

		public static PMF Instance
		{
			get { return m_instance; }
		}

		/// <summary>
		/// Read once from the Resources text asset "PMFSettings" unless set before.
		/// </summary>
		public static string ServerAddress
		{
			get
			{
				if (m_serverAddress == null)
				{
					TextAsset settings = Resources.Load(SettingsResource) as TextAsset;
					if (settings != null)
					{
						m_serverAddress = (string)JObject.Parse(settings.text)["ServerAddress"];
					}
				}
				return m_serverAddress;
			}
			set { m_serverAddress = value; }
		}

		public PMFUser ActiveUser { get; private set; }

		public PMFSession ActiveSession { get; set; }

		public bool HasSession
		{
			get { return ActiveSession != null && !string.IsNullOrEmpty(ActiveSession.Token); }
		}

		/// <summary>
		/// True while there is no stored way to log in: no guest token and no custom login.
		/// </summary>
		public bool IsFirstTimeLogin
		{
			get { return !m_customLogin && PMFCredStore.GuestToken == null; }
		}

		public bool IsLoggedIn { get; private set; }

		public bool IsLoginFailed { get; private set; }

		public bool IsCreatingAnAccount { get; private set; }

		public bool IsNewlyRegistered
		{
			get { return ActiveSession != null && ActiveSession.IsNewlyRegistered; }
		}

		/// <summary>
		/// The custom (e.g. Facebook) login is offered while the player logs in as a guest.
		/// </summary>
		public bool ShowCustomLoginButton
		{
			get { return !m_customLogin; }
		}

		/// <summary>
		/// The stored guest login, or null when there is none.
		/// </summary>
		public PMFRequestAccountAuthentication CurrentLoginStateAuthenticationData
		{
			get
			{
				string token = PMFCredStore.GuestToken;
				if (token == null)
				{
					return null;
				}
				string[] parts = token.Split('x');
				PMFRequestAccountAuthentication auth = new PMFRequestAccountAuthentication();
				auth.AccountType = "Guest";
				auth.AuthenticationInfo.Add("User", parts[0]);
				auth.AuthenticationInfo.Add("Token", parts.Length > 1 ? parts[1] : string.Empty);
				return auth;
			}
		}

		public static void Log(string message, PMFLogLevel level)
		{
			if (level == PMFLogLevel.Error)
			{
				Debug.LogError("PMF: " + message);
			}
			else
			{
				Debug.Log("PMF: " + message);
			}
		}

		void Awake()
		{
			if (m_instance != null && m_instance != this)
			{
				Destroy(gameObject);
				return;
			}
			m_instance = this;
			m_customLogin = PMFCredStore.CustomLogin;
			// A stored guest login's user is the active one from the start, before it logs in again.
			PMFRequestAccountAuthentication guest = CurrentLoginStateAuthenticationData;
			if (!m_customLogin && guest != null)
			{
				ActiveUser = new PMFUser(guest.AuthenticationInfo["User"]);
			}
			DontDestroyOnLoad(gameObject);
			if (OnPMFCreation != null)
			{
				OnPMFCreation();
			}
		}

		void OnDestroy()
		{
			if (m_instance == this)
			{
				m_instance = null;
			}
		}

		/// <summary>
		/// Null creates a new guest account; otherwise the given login makes its user the active
		/// one (a user id of 0 is a failed login).
		/// </summary>
		public void NormalStartAction(PMFResponseLoginData loginData)
		{
			IsLoginFailed = false;
			if (loginData == null)
			{
				CreateAccount();
				return;
			}
			if (loginData.UserId == 0)
			{
				IsLoginFailed = true;
				return;
			}

			string userId = loginData.UserId.ToString();
			bool changed = false;
			if (ActiveUser == null)
			{
				ActiveUser = new PMFUser(userId);
			}
			else if (ActiveUser.UserId != userId)
			{
				ActiveUser.UserId = userId;
				changed = true;
			}

			IsLoggedIn = true;
			if (LoggedIn != null)
			{
				LoggedIn();
			}
			if (changed && OnUserIdChange != null)
			{
				OnUserIdChange();
			}
		}

		void CreateAccount()
		{
			IsCreatingAnAccount = true;
			new PMFNetRequest<PMFNetRequestData, PMFResponseTextData>(CreateGuestAccountRequest, response =>
			{
				if (response.Success)
				{
					PMFCredStore.StoreGuestToken(response.Data.Text);
					ActiveSession = new PMFSession(response.Session, true);
					if (OnRegistration != null)
					{
						OnRegistration();
					}
				}
				else
				{
					IsLoginFailed = true;
				}
				IsCreatingAnAccount = false;
			}).Send();
		}

		/// <summary>
		/// The callback gets the new guest token ("user x token"), or null on failure.
		/// </summary>
		public void CreateGuestAccount(Action<string> callback)
		{
			new PMFNetRequest<PMFNetRequestData, PMFResponseTextData>(CreateGuestAccountRequest, response =>
			{
				callback(response.Success ? response.Data.Text : null);
			}).Send();
		}

		public void SetCustomLogin(bool customLogin)
		{
			m_customLogin = customLogin;
			PMFCredStore.CustomLogin = customLogin;
		}

		public void MakeRelogPossibleAgain()
		{
			m_relogPossible = true;
		}

		public bool IsRelogPossible()
		{
			return m_relogPossible;
		}

		/// <summary>
		/// Logs in again with the stored login to get a new session; further relogs wait until this
		/// one succeeded or MakeRelogPossibleAgain is called.
		/// </summary>
		public void Relog()
		{
			if (!m_relogPossible)
			{
				return;
			}
			m_relogPossible = false;
			IsLoggedIn = false;
			if (LoggedOut != null)
			{
				LoggedOut();
			}

			PMFRequestAccountAuthentication auth = CurrentLoginStateAuthenticationData;
			if (auth == null)
			{
				IsLoginFailed = true;
				return;
			}
			new PMFNetRequest<PMFRequestAccountAuthentication, PMFNoResponseData>(AccountLoginRequest, response =>
			{
				if (!response.Success)
				{
					IsLoginFailed = true;
					return;
				}
				IsLoggedIn = true;
				m_relogPossible = true;
				if (LoggedIn != null)
				{
					LoggedIn();
				}
			}, auth).Send();
		}

		/// <summary>
		/// How many requests of this action are waiting for their answer.
		/// </summary>
		public int IsRequestPending(string action)
		{
			int count;
			return m_pendingRequests.TryGetValue(action, out count) ? count : 0;
		}

		internal void RequestStarted(string action)
		{
			m_pendingRequests[action] = IsRequestPending(action) + 1;
		}

		internal void RequestEnded(string action)
		{
			m_pendingRequests[action] = Math.Max(0, IsRequestPending(action) - 1);
		}

		internal void KeepSession(string session)
		{
			if (string.IsNullOrEmpty(session))
			{
				return;
			}
			if (ActiveSession == null)
			{
				ActiveSession = new PMFSession(session, false);
			}
			else
			{
				ActiveSession.Token = session;
			}
		}

		internal void NotifyNetworkError(string action)
		{
			if (OnNetworkError != null)
			{
				OnNetworkError(action);
			}
		}

		internal void NotifyRequestError(string action, int error)
		{
			if (OnRequestError != null)
			{
				OnRequestError(action, error);
			}
		}
	}
}
