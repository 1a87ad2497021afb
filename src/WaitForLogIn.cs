/*
 * Logs "Initialized" through the client error handler on Awake.
 */
using UnityEngine;

public class WaitForLogIn : MonoBehaviour
{
    public float MinTimeForLogin = 1f;

    void Awake()
    {
        ClientErrorHandler.Instance.Log("Initialized");
    }
}
