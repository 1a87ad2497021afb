// Stands in for Prime31's Social Networking plug-in, Facebook side: P31Error, FacebookCombo, FacebookManager.
// There is no Facebook here: no session is open (no access token), a login attempt ends in loginFailedEvent,
// and the share dialog is not shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
		public string message;

		public P31Error(string message)
		{
			this.message = message;
		}
	}
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<Prime31.P31Error> loginFailedEvent;
	public static event Action<Dictionary<string, object>> shareDialogSucceededEvent;

	internal static void OnLoginFailed(string message)
	{
		Debug.Log("Facebook: login failed: " + message);
		if (loginFailedEvent != null) loginFailedEvent(new Prime31.P31Error(message));
	}
}

public static class FacebookCombo
{
	public static void init()
	{
		Debug.Log("Facebook: init (no Facebook app on this device)");
	}

	public static string getAccessToken()
	{
		return string.Empty;
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		FacebookManager.OnLoginFailed("not logged in: Facebook is not available");
	}

	public static void logout()
	{
		Debug.Log("Facebook: logout (no session was open)");
	}

	public static void showFacebookShareDialog(Dictionary<string, object> parameters)
	{
		Debug.Log("Facebook: share dialog not shown: Facebook is not available");
	}
}
