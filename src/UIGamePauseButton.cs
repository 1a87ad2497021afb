/*
 * Pauses the game when its UI is not open and unpauses it when it is, then runs the base click
 * handling. It deactivates itself just before splash time.
 */
using Galvomex;
using UnityEngine;

public class UIGamePauseButton : UIOpenAdditiveUIButton
{
    void Awake()
    {
        GameStateHandler.Instance.Events.OnJustBeforeSplashtime += Hide;
    }

    void OnDestroy()
    {
        if (GameStateHandler.Instance)
        {
            GameStateHandler.Instance.Events.OnJustBeforeSplashtime -= Hide;
        }
    }

    protected override void Button_OnClick()
    {

        CoreGameplay.Instance.SetGamePause(!IsUIOpen());

        base.Button_OnClick();
    }

    void Hide()
    {
        // Unsubscribing here means Hide runs at most once.
        GameStateHandler.Instance.Events.OnJustBeforeSplashtime -= Hide;
        gameObject.SetActive(false);
    }
}
