/*
 * Replays a legacy Animation at random intervals from the moment it is enabled. OnEnable either
 * plays it at once, or stops it and schedules a first play. Update schedules a new start
 * MinTimeStart to MaxTimeStart seconds after the animation stops, then plays it when that time
 * comes.
 */
using UnityEngine;

public class IdleUnityAnimationCaller : MonoBehaviour {

    private Animation m_animation;

    public string IdleAnimation;
    public float MinTimeStart = 5;
    public float MaxTimeStart = 10;
    public bool StartAtSpawn = true;

    private float m_animationBegin = -1f;

	void OnEnable ()
	{
	    m_animation = this.gameObject.GetComponent<Animation>();

	    if (StartAtSpawn)
	    {
	        play();
	    }
	    else
	    {
	        m_animation.Stop();
            m_animationBegin = Time.time + Random.Range(MinTimeStart, MaxTimeStart);
	    }
	}

    void Update()
    {
        if (!m_animation.isPlaying && m_animationBegin == -1f)
        {
            m_animationBegin = Time.time + Random.Range(MinTimeStart, MaxTimeStart);
        }

        if (m_animationBegin != -1f && Time.time >= m_animationBegin)
        {
            play();
            m_animationBegin = -1f;
        }
    }

    void play()
    {
        if (m_animation.isPlaying)
        {
            return;
        }

        m_animation.Stop();

        // A null or empty IdleAnimation plays the component's default clip.
        if (IdleAnimation == null || IdleAnimation.Length == 0)
        {
            m_animation.Play();
        }
        else
        {
            m_animation.Play(IdleAnimation);
        }
    }
}
