using UnityEngine;
using Galvomex;
using System.Collections.Generic;
using TAdvanced.Serialization;

/// <summary>
/// Scene-persistent functionality. Attached to an UI component inside MenuMain and GameMain,
/// so code doesn't have to be duplicated.
/// </summary>
public class UIBackButtonFunctionality : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance in MenuMain and GameMain alike.
    /// </summary>
    static System.Action m_backbuttonOverrideAction = null;

    private void Update()
    {
		// Handle Escape key press.
		// (Android back button also generates this message)
		if (Input.GetKeyDown(KeyCode.Escape))
		{			
			backButtonPressed();
		}
    }

	private void backButtonPressed()
	{
		// while we are loading, we can not close a thing
		// because this causes bugs, that are not easily traceable
		if (LoadSceneHelper.Instance.Loading)
			return;

        // same when we are in the tutorial and the game is not interactable
        if (TutorialUIHandler.Instance.Init && TutorialUIHandler.Instance.Script.InputLocked)
            return;

		List<AdditiveUI> listOfUIs = AdditiveUI.GetAllOpenUIs();
		// Only the first UI that reacts is handled; reward, sidekick and tutorial screens are
		// skipped so the one beneath them gets the back press.
		foreach (AdditiveUI ui in listOfUIs)
		{
			// special handling for popup
			if (ui is UIPopup)
			{
				(ui as UIPopup).BackButton_Pressed();
				// Returning here means at most one UI reacts per key press.
				return;
			} else
			// special handling for debrief
			if (ui is UIDebrief)
			{
				(ui as UIDebrief).BackButton_Pressed();
				return;
			} else
			if (ui is UIPause)
			{
				(ui as UIPause).BackButton_Pressed();
				return;
			} else
            if (ui is UIAreaUnlock)
                continue;//do nothing, because the reward screen will close itself
            else
            if (ui is UIPopupSidekickUnlock)
                continue;
            else
            if (ui is UITutorial)
                continue;
            else
			{
				// close regular UI
				ui.CloseThis();
				return;
			}
		}

		// no UI is open, no popup, no debrief screen..
		if (LoadSceneHelper.Instance.LoadedScenes.Contains("GameMain"))
		{
			// Pause the gameplay before opening the pause menu so the level is halted while it is
			// shown.
			CoreGameplay.Instance.SetGamePause(true);
			AdditiveUI.Open("GamePause");
			
		} else 
			if (LoadSceneHelper.Instance.LoadedScenes.Contains("MenuMain"))
		{
            // The default action is empty, so dismissing the popup this way does not quit.
            UIPopup.OpenGeneric(popupType: UIPopup.PopupType.Decision, 
                titleLocaKey: "main/closeGame/title",
                textLocaKey: "main/closeGame/text",
                buttonTextLocaKey: "main/closeGame/button",
                iconAtlasKey: "Icon_Warning", 
                defaultAction: () =>
                {
                }, 
                dlg: closeGamePopupCallback);
		}
		// backbutton does nothing, when not in-game nor in main menu
	}

    /// <summary>
    /// True means the player confirmed the decision popup; any other answer leaves the game
    /// running.
    /// </summary>
    private void closeGamePopupCallback(bool obj)
    {
        if(obj)
        Application.Quit();
    }
}
