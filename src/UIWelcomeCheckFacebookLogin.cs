using UnityEngine;
using Priberen.MobileFramework;
/// <summary>
/// Attach this script to a game-object to show in the welcome-scene (as start of the game),
/// to show a button that allows the player to login and sync to a facebook account as start of the game.
/// </summary>
public class UIWelcomeCheckFacebookLogin : MonoBehaviour
{
    public TutorialLevelStarter LevelStarter;

    [SerializeField]
    private UIButton m_buttonConnect;
    [SerializeField]
    private GameObject m_goContainer;

    private FacebookLoginHandler m_fbLoginHandler;
	// Use this for initialization
	void Start()
    {
        // Hidden first, so the container stays off unless the framework setting enables it.
        m_goContainer.SetActive(false);

        m_goContainer.SetActive(PMF.Instance.ShowCustomLoginButton);
        m_buttonConnect.onClick.Add(new EventDelegate(ButtonConnect_OnClick));
    }

    /// <summary>
    /// Links the account to Facebook; a failed login is told in a popup.
    /// </summary>
    void ButtonConnect_OnClick()
    {
        ClientHandler.FacebookConnection.Add(ClientHandler.FacebookConnection.UserRequestHandler, (success) =>
        {
            if (!success)
                UIPopup.OpenGeneric(UIPopup.PopupType.Confirmation, "popup/loginFacebookFail/header", "popup/loginFacebookFail/text", "popup/loginFacebookFail/button", "Icon_Error_Default", null, null);
        });
    }
}
