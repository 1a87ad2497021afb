/*
 * Holds the user's server data (country, paying flag and locale) and keeps the locale in step with
 * localization changes. Prepare stores the response, marks the handler prepared, pushes the
 * current locale and subscribes to purchase success.
 */
using Galvomex;
using System;
using Priberen.MobileFramework;


[Serializable]
public class ResponseHeroPuzzleUserData : PMFNetResponseData
{
	public string Country;
	public bool PayingUser;
	public string Locale;
}

public class UserClientHandler
{
	public ResponseHeroPuzzleUserData UserData { get; private set; }

	private UserClientHandler()
	{
		// This handler is subscribed before UserData exists, and setLocale ignores changes until
		// Prepare has run.
		LocText.OnLocaleChanged += locale => setLocale(locale);
	}

	public bool Prepared { get{return m_prepared;}}

	private bool m_prepared = false;

	public static UserClientHandler Create()
	{
		UserClientHandler userClient = new UserClientHandler();
		return userClient;
	}

	private const string SetLocaleRequest = "setLocale";
	
	private void setLocale(string locale)
	{
		// A null UserData or an unchanged locale sends nothing; switching from "de" to "de" is a
		// no-op.
		if(UserData == null || (UserData.Locale != null && UserData.Locale.Equals(locale)))
		{
			return;
		}

		string lastLocale = UserData.Locale;
		// The locale is set before the request. An online failure restores the previous value, but
		// the offline queue has no rollback.
		UserData.Locale = locale;
		PMFRequestTextData textData = new PMFRequestTextData();
		textData.Text = locale;

		if(OnlineRequestSwitch.UseOnlineRequest)
		{
			var request = new PMFNetRequest<PMFRequestTextData, PMFNoResponseData>(
				SetLocaleRequest,
				(response) =>
			{
				if(!response.Success)
				{
					UserData.Locale = lastLocale;
				}
			},
				textData);

			request.Send();
		}
		else
		{
			OfflineDataCache.Instance.AddRequest(SetLocaleRequest,textData, true);
			new GameDataSync();
		}


	}
	
	private void HandleSuccessfulGetUserDataResponse(ResponseHeroPuzzleUserData response)
	{
		UserData = response;
		m_prepared = true;

		//safety net if the Instance of LocText is null yet. If it isn't this does nothing.
		LocText.Instance.Equals(null);
		setLocale(LocText.CurrentLocale);

		// From now on any successful purchase marks the user as paying; AdjustService reads this
		// flag for its first-purchase check.
		PMF.Instance.ActiveUser.Purchases.OnPurchaseSuccess += delegate(string p) 
		{ 
			UserData.PayingUser = true; 
		};
	}
	
	
	public void Prepare (ResponseHeroPuzzleUserData response)
	{
		HandleSuccessfulGetUserDataResponse (response);
	}
}
