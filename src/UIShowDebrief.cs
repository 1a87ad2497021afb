/*
 * When the main game client reports the game ended, this hides the game panel, opens the
 * GameDebrief additive UI, and unsubscribes so it happens once. It subscribes only if the client
 * handler allows initialization.
 */
using UnityEngine;

public class UIShowDebrief : MonoBehaviour
{
    [SerializeField]
    private UIPanel m_gamePanel;

    void Start()
    {
        if (ClientHandler.AllowedToInit)
        {
            ClientHandler.Instance.MainGameClient.OnGameEnded += MainGameClient_OnGameEnded;
        }
    }

    void OnDestroy()
    {
        if(ClientHandler.Instance != null)
        {
            ClientHandler.Instance.MainGameClient.OnGameEnded -= MainGameClient_OnGameEnded;
        }
    }

    private void MainGameClient_OnGameEnded(int obj)
    {
        m_gamePanel.cachedGameObject.SetActive(false);
        AdditiveUI.Open("GameDebrief");
        if (ClientHandler.Instance != null)
        {
            ClientHandler.Instance.MainGameClient.OnGameEnded -= MainGameClient_OnGameEnded;
        }
    }
}
