/*
 * Plays a tk2d sprite animation on start. Whenever it has stopped, replays it after a random pause
 * of MinTimeStart to MaxTimeStart seconds, with -1 meaning no replay is scheduled.
 */
using UnityEngine;

public class Idletk2dAnimationCaller : MonoBehaviour {

    private tk2dSpriteAnimator m_animator;

    public float MinTimeStart = 5;
    public float MaxTimeStart = 10;

    private float m_animationBegin = -1f;

	void Start ()
	{
	    m_animator = this.gameObject.GetComponent<tk2dSpriteAnimator>();

	    m_animator.Play();
	}

    void Update()
    {
        if (!m_animator.Playing && m_animationBegin == -1f)
        {
            m_animationBegin = Time.time + Random.Range(MinTimeStart, MaxTimeStart);
        }

        if (m_animationBegin != -1f && Time.time >= m_animationBegin)
        {
            m_animator.Play();
            m_animationBegin = -1f;
        }
    }
}
