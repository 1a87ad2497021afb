/*
 * Deactivates its own game object on Awake when the level to load is level 1.
 */
using UnityEngine;

public class ParticlesCameraActivity : MonoBehaviour 
{
    private void Awake()
    {
        if (ClientHandler.Instance.MainGameClient.LevelToLoad == 1)
        {
            gameObject.SetActive(false);
        }
    }
}
