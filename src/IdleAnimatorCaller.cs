/*
 * Plays a named Animator state once at start, then repeats it after random pauses. The two
 * timestamps alternate, with -1 marking the one not in use. The object is therefore either waiting
 * for the clip to end or waiting to start it again.
 */
using UnityEngine;

public class IdleAnimatorCaller : MonoBehaviour {

    private Animator m_animator;

    public float MinTimeStart = 5;
    public float MaxTimeStart = 10;
    public float AnimationDuration = 1.25f;
    public string AnimationName = "FX_Shark_Blinknimation";

    private float m_animationStop = -1;
    private float m_animationBegin = -1;

	void Start ()
	{
	    m_animator = this.gameObject.GetComponent<Animator>();
        
	    m_animator.Play(AnimationName);
        m_animationStop = Time.time + AnimationDuration;
	}

    void Update()
    {
        if (m_animationStop != -1 && Time.time >= m_animationStop)
        {
            // The Animator is disabled between plays and is re-enabled just before the next Play.
            m_animator.enabled = false;
            m_animationStop = -1f;
            m_animationBegin = Time.time + Random.Range(MinTimeStart, MaxTimeStart);
        }

        if (m_animationBegin != -1f && Time.time >= m_animationBegin)
        {
            m_animator.enabled = true;
            m_animator.Play(AnimationName);
            m_animationStop = Time.time + AnimationDuration;
            m_animationBegin = -1f;
        }
    }
}
