/*
 * Shows one error popup at a time for errors passed on by ClientErrorHandler's soft path.
 * PushError keeps only the first error until it is handled, while recording whether any pushed
 * error came from "beginGame" or "finishGame". Once no scene is loading, Update opens a popup for
 * the kept error, or relogs directly for NO_SESSION. Closing the popup decides, during gameplay,
 * whether to leave the level or resend debrief data, and then clears all state.
 */
using UnityEngine;
using Priberen.MobileFramework;
using System;

public class SoftErrorHandler : MonoBehaviour
{
    private bool m_popupOpen = false;
    ClientErrorHandler.OccuredError m_error = null;
    private bool m_wasStartGame;
    private bool m_wasEndGame;

    public void PushError(ClientErrorHandler.OccuredError error)
    {
        // The flags accumulate over every pushed error, including ones not kept below, until the
        // current error is cleared.
        m_wasStartGame = m_wasStartGame || error.ErroneousRequest.Equals("beginGame");
        m_wasEndGame = m_wasEndGame || error.ErroneousRequest.Equals("finishGame");

        if (m_error == null)
        {
            m_error = error;
        }
    }

    void Update()
    {
        if (m_error == null)
        {
            return;
        }

        if (Galvomex.LoadSceneHelper.Instance.Loading)
        {
            return;
        }

        if (m_popupOpen)
        {
            return;
        }

        if (m_error.NetworkError)
        {
            OpenNetworkErrorPopup();
        }
        else
        {
            if ((ErrorCode)m_error.Error == ErrorCode.NO_SESSION)
            {
                PMF.Instance.Relog();
                // Relogging clears the error and the flags without showing a popup.
                m_popupOpen = false;
                m_error = null;
                m_wasEndGame = false;
                m_wasStartGame = false;
                return;
            }

            UIPopup.OpenGeneric(UIPopup.PopupType.Confirmation, "popup/clientError/title", LocText.Text("popup/clientError/description", new string[]
            { m_error.ErroneousRequest, m_error.Error.ToString() }), "popup/clientError/button", "Icon_Error_Default", delegate ()
            {
            }, OnPopupClose);
        }

        // Set for both popup kinds, so Update does nothing until OnPopupClose resets it.
        m_popupOpen = true;
    }

    void OpenNetworkErrorPopup()
    {
        UIPopup.OpenGeneric(UIPopup.PopupType.None, "popup/internetRequired/title", "popup/internetRequired/description", "popup/internetRequired/button/accept", "Icon_ConnectionLost", null, HandlePopUpClose);
    }

    void HandlePopUpClose(bool success)
    {
        // Closing the network popup always counts as a confirmation, so only a pending beginGame
        // error makes the player leave the level.
        OnPopupClose(true);
    }

    void OnPopupClose(bool confirm)
    {
        if(CoreGameplay.Instance != null)
        {
            if ( m_wasStartGame || !confirm )
            {
                maingameErrorHandle();
            }
            else if(m_wasEndGame)
            {
                ClientHandler.Instance.MainGameClient.TrySendDebriefDataAgain();
            }
        }

        m_popupOpen = false;
        m_error = null;
        m_wasEndGame = false;
        m_wasStartGame = false;
    }

    private void maingameErrorHandle()
    {
        // With more than one level unlocked, the player is sent to the main menu; otherwise the
        // error goes to the fatal path and the error scene.
        if (ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel > 1)
        {
            WorldmapTileManager.OpenNextLevelAfterLoad = false;
            Galvomex.LoadSceneHelper.Load("MenuMain", false, true, true);
        }
        else ClientErrorHandler.Instance.HandleFatalError(m_error);
    }
    
}
