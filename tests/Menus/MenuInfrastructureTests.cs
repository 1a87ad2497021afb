/*
 * Drives menu pieces in a fresh program: the generic popup opened as the additive UI "MenuPopup",
 * with its texts, buttons and answer callback; the back key; the order in which the scene loader
 * runs its pre-load hook, builds the scene and drops its loading screen; and locale text and
 * number formatting.
 */
using System.Collections;
using System.Collections.Generic;
using Galvomex;
using UnityEngine;
using Xunit;

public class MenuInfrastructureTests
{
	private static UIButton FindButton(string name)
	{
		// GameObject.Find returns null when no active object has the name, and then GetComponent
		// throws.
		return GameObject.Find(name).GetComponent<UIButton>();
	}

	[Fact]
	public void DecisionPopupOpensWithItsTextsAndHandsOverTheAnswer()
	{
		Fresh.Start();
		MenuScenes.Register();
		bool? answer = null;

		UIPopup.OpenGeneric(UIPopup.PopupType.Decision, "popup/leave/header", "ready text", "popup/leave/button", "Icon_Warning", null, yes => answer = yes);
		Assert.True(EngineHost.RunUntil(() => AdditiveUI.IsUIOpen("MenuPopup"), 60));

		// The title key is resolved through the locale, while "ready text" is no key and is shown
		// as given.
		Assert.Equal("Leave the level?", GameObject.Find("Title").GetComponent<UILabel>().text);
		Assert.Equal("ready text", GameObject.Find("Text").GetComponent<UILabel>().text);
		Assert.True(GameObject.Find("ButtonCancel").activeSelf);

		// The button's onClick delegates are invoked directly, without a touch.
		EventDelegate.Execute(FindButton("ButtonConfirm").onClick);
		Assert.True(EngineHost.RunUntil(() => !AdditiveUI.IsUIOpen("MenuPopup"), 60));
		Assert.True(answer);
	}

	[Fact]
	public void BackKeyOnAPopupWithoutDefaultActionAnswersNo()
	{
		Fresh.Start();
		MenuScenes.Register();
		bool? answer = null;

		UIPopup.OpenGeneric(UIPopup.PopupType.Confirmation, "popup/cancelled/title", "popup/cancelled/text", "popup/cancelled/button", "Icon_Info", null, yes => answer = yes);
		Assert.True(EngineHost.RunUntil(() => AdditiveUI.IsUIOpen("MenuPopup"), 60));
		// A confirmation popup has no cancel button.
		Assert.Null(GameObject.Find("ButtonCancel"));

		((UIPopup)AdditiveUI.GetUIInstance("MenuPopup")).BackButton_Pressed();
		// With no default action, the back press answers the callback with false.
		EngineHost.RunFrames(3);
		Assert.False(answer);
	}

	/// <summary>
	/// Records whether the scene already exists when the hook starts, then yields one frame before
	/// ending.
	/// </summary>
	private static IEnumerator Middleware(List<string> log)
	{
		log.Add("middleware starts, scene there: " + (GameObject.Find("SceneObject") != null));
		yield return null;
		log.Add("middleware ends");
	}

	[Fact]
	public void LoadSceneHelperRunsThePreLoadDelegateBeforeLoadingTheScene()
	{
		Fresh.Start();
		List<string> log = new List<string>();
		EngineHost.RegisterScene("Target", () => { new GameObject("SceneObject"); log.Add("scene built"); });
		LoadSceneHelper.Instance.StateChanged += state => { if (state == LoadSceneHelper.State.Destroy) log.Add("loading screen gone"); };
		LoadSceneHelper.Instance.PreLoadDelegate += () => Middleware(log);

		LoadSceneHelper.Load("Target");
		Assert.True(LoadSceneHelper.Instance.Loading);
		Assert.True(EngineHost.RunUntil(() => !LoadSceneHelper.Instance.Loading, 30));

		// The hook runs to its end before the scene is built, and the loading screen goes last.
		Assert.Equal(new[] { "middleware starts, scene there: False", "middleware ends", "scene built", "loading screen gone" }, log);
		Assert.Equal(new[] { "Target" }, LoadSceneHelper.Instance.LoadedScenes);
		Assert.Equal(LoadSceneHelper.State.Idle, LoadSceneHelper.Instance.CurrentState);
	}

	[Fact]
	public void LocTextFormatsTheLocaleTextAndGivesUnknownKeysBack()
	{
		Fresh.Start();
		// The argument fills the header's slot, an unknown key comes back unchanged, and the en_US
		// locale groups thousands with commas.
		Assert.Equal("Level 7", LocText.Text("shop/itemshop/header", "7"));
		Assert.Equal("no/such/key", LocText.Text("no/such/key", "7"));
		Assert.Equal("en_US", LocText.CurrentLocale);
		Assert.Equal("1,234,567", LocText.Instance.GetFormattedNumber(1234567));
	}
}
