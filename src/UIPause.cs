/*
 * A pause menu opened as the additive UI scene GamePause. Start wires four buttons. Back unpauses
 * and closes, options opens the options menu, restart runs a stage restarter, and the world map
 * button asks for confirmation before loading the main menu. BackButton_Pressed repeats the back
 * action for callers outside the button.
 */
using Galvomex;
using UnityEngine;

public class UIPause : AdditiveUI
{
    [SerializeField]
    private UIButton m_buttonBack;

    [SerializeField]
    private UIButton m_buttonOptions;

    [SerializeField]
    private UIButton m_buttonRestart;

    [SerializeField]
    private UIButton m_buttonWorldmap;

    void Start()
    {
        m_buttonBack.onClick.Add(new EventDelegate(new EventDelegate.Callback(ButtonBack_OnClick)));
        m_buttonOptions.onClick.Add(new EventDelegate(new EventDelegate.Callback(ButtonOptions_OnClick)));
        m_buttonRestart.onClick.Add(new EventDelegate(new EventDelegate.Callback(ButtonRestart_OnClick)));
        m_buttonWorldmap.onClick.Add(new EventDelegate(new EventDelegate.Callback(ButtonWorldmap_OnClick)));
    }

    private void ButtonBack_OnClick()
    {
        CoreGameplay.Instance.SetGamePause(false);
        CloseThis();
    }

    public void BackButton_Pressed()
    {
        CoreGameplay.Instance.SetGamePause(false);
        CloseThis();
    }

    private void ButtonOptions_OnClick()
    {
        AdditiveUI.Open("MenuOptions");
    }

    private void ButtonRestart_OnClick()
    {
        StageRestarter restarter = new StageRestarter();
        restarter.Restart();
    }

    private void ButtonWorldmap_OnClick()
    {
        // The callback receives the decision; only yes loads the main menu, and no does nothing
        // here.
        UIPopup.OpenGeneric(UIPopup.PopupType.Decision, "popup/leave/header", "popup/leave/text", "popup/leave/button", "Icon_Popup_BackToWorldmap",null,(yes) =>
        {
            if (yes)
            {
                LoadSceneHelper.Load("MenuMain", false, true, true, false, 0f, 0f, null, null);
            }
        });
    }

    public override string GetInstanceScene()
    {
        return "GamePause";
    }
}
