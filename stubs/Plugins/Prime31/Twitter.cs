// Stands in for Prime31's Social Networking plug-in, Twitter side: TwitterCombo, TwitterManager.
// There is no Twitter here: nobody is logged in, the login dialog ends in loginFailedEvent, and nothing is posted.
using System;
using UnityEngine;

public static class TwitterManager
{
	public static event Action<string> loginSucceededEvent;
	public static event Action<string> loginFailedEvent;

	internal static void OnLoginFailed(string error)
	{
		Debug.Log("Twitter: login failed: " + error);
		if (loginFailedEvent != null) loginFailedEvent(error);
	}
}

public static class TwitterCombo
{
	public static void init(string consumerKey, string consumerSecret)
	{
		Debug.Log("Twitter: init");
	}

	public static bool isLoggedIn()
	{
		return false;
	}

	public static void showLoginDialog()
	{
		TwitterManager.OnLoginFailed("not logged in: Twitter is not available");
	}

	public static void postStatusUpdate(string status)
	{
		postStatusUpdate(status, null);
	}

	public static void postStatusUpdate(string status, string pathToImage)
	{
		Debug.Log("Twitter: not logged in, status not posted: " + status);
	}
}
