/*
 * Plays a named clip from the Animation components under a target GameObject and runs a callback
 * once it has finished, with one pending callback at a time. Setup picks the object and
 * FindAndPlay starts the clip. Update must be called regularly; it fires the callback once
 * playback has stopped and the clip length has passed.
 */
using UnityEngine;

public class BlockScriptedAnimationHandler {
    private GameObject m_gameobject;
    private Animation m_animation; 
    private System.Action m_playedCallback;
    private float m_animationReady = -1;

    public BlockScriptedAnimationHandler() {
    }

    public Animation Animation {
        get { 
            if (m_animation == null) {
                Debug.LogError("No animation found or started!");
            }
            return m_animation; 
        }
    }

    public void Setup(GameObject gameObj) {
        // Switching to another object is refused while a callback is pending.
        if (m_gameobject == gameObj) { return; }
        if (m_playedCallback != null) {
            Debug.LogError("An animation hasn't finished yet.");
            return;
        }

        m_gameobject = gameObj;
        m_animation = null;
    }

    public float FindAndPlay(string clipname, System.Action animationPlayed) {
        // While another animation is pending, the new callback runs at once and 0 is returned.
        if (m_playedCallback != null) {
            animationPlayed();
            return 0.0f;
        }

        m_playedCallback = animationPlayed;

        float time;

        // The last used Animation is tried first; only then are all children searched, inactive
        // ones included.
        time = TryAnimation(clipname, m_animation);
        if (time != 0.0f) {
            m_animationReady = Time.time + time;
            return time;
        }
        m_animation = null;

        Animation[] animations = m_gameobject.GetComponentsInChildren<Animation>(true);

        if (animations == null) {
            return 0.0f;
        }

        for (int i = 0; i < animations.Length; i++) {
            time = TryAnimation(clipname, animations[i]);
            if (time == 0.0f) {
                continue;
            }
            m_animationReady = Time.time + time;
            return time;
        }

        // When no clip is found, the callback stays pending and m_animation is null, so the next
        // Update fires it.
        Debug.LogError("found no clip: " + clipname);
        return 0.0f;
    }

    private float TryAnimation(string clipname, Animation animation) {
        if (animation == null) { return 0.0f; }
        AnimationClip clip = animation.GetClip(clipname);
        if (clip == null) {
            return 0.0f;
        }
        animation.Stop();
        animation.Play(clipname);
        m_animation = animation;
        return clip.length;
    }

    public void Update() {
        if (m_playedCallback == null) { return; }

        if (m_animation != null && m_animation.isPlaying) {
            return;
        }

        if (m_playedCallback != null && m_animation == null) { 
            callback();
            return;
        }

        // Playback has stopped but the clip length has not yet passed, so this waits for the
        // recorded ready time.
        if (m_animationReady < Time.time) {
            callback();
        }
        
    }

    private void callback() {
        System.Action dCallback = m_playedCallback;
        // The field is cleared before invoking, so the callback can start another animation
        // without it being run at once.
        m_playedCallback = null;
        dCallback();
    }
}
