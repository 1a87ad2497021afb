/*
 * Freezes logic time and locks input when the pause handler switches to Pause, and restores both
 * for any other state.
 */
using UnityEngine;


public class LazyImplementedPause : MonoBehaviour
{
    void Start()
    {
        // The callback receives the MainGamePauseHandler that registers itself through Notify in
        // its Awake.
        CoreGameplay.Instance.Pause.Get(script =>
            {
                script.OnStateChange += onStateChange;
            });
    }

    void onStateChange(MainGamePauseHandler.State obj)
    {
        if (MainGamePauseHandler.State.Pause == obj)
        {
            CoreGameplay.Instance.CustomTime.Logic.TimeScale = 0f;
            CoreGameplay.Instance.Input.LockInput = true;
        }
        else
        {
            CoreGameplay.Instance.CustomTime.Logic.TimeScale = 1f;
            CoreGameplay.Instance.Input.LockInput = false;
        }
    }
		
}
