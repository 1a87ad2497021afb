using System.Reflection;
using UnityEngine;
using Xunit;

public class SharingTests
{
	/// <summary>
	/// The client data handler is made once per run of the game; each test is a new run.
	/// </summary>
	internal static void NewClientData()
	{
		foreach (string field in new[] { "m_created", "m_wokenUp" })
		{
			typeof(ClientDataSyncHandler).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		}
	}

	[Fact]
	public void TwitterShareOfAHighscoreEndsInTheLoginFailedPopup()
	{
		Fresh.Start();
		NewClientData();
		MenuScenes.Register();
		GameObject button = new GameObject("ButtonTwitter");

		ShareClientHandler.LevelHighscoreShare(1200, 3).Share(SharePlatform.Twitter, button);

		Assert.True(EngineHost.RunUntil(() => AdditiveUI.IsUIOpen("MenuPopup"), 60));
		Assert.Equal("Could not log in to Twitter.", GameObject.Find("Text").GetComponent<UILabel>().text);
		Assert.True(button.activeSelf);
	}
}
