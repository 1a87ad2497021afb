/*
 * Turns on the ToActivate object once, after the client has handled any pending item offer and
 * scene loading has moved past the middleware state. The checks repeat every frame until then.
 */
using UnityEngine;
using Galvomex;

public class GameStartEffectHandler : MonoBehaviour
{
    public GameObject ToActivate;
    private bool m_activated = false;

    void Start()
    {
    }

    void Update()
    {
        if (m_activated)
            return;

        // Only an available client with an unhandled offer blocks here; a missing or unavailable
        // client does not.
        if (ClientHandler.Instance != null && ClientHandler.Instance.AvailableToUse && !ClientHandler.Instance.MainGameClient.ItemOfferHandled)
            return;

        if (LoadSceneHelper.Instance.CurrentState <= LoadSceneHelper.State.RunningMiddleware)
            return;

        ToActivate.SetActive(true);
        m_activated = true;
    }
}
