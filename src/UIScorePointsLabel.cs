/*
 * Counts the displayed score toward ScoreHandler's score on each physics step and writes it with
 * the localized number format.
 */
using UnityEngine;

public class UIScorePointsLabel : MonoBehaviour {
	
	private UILabel m_label;
	
	private int m_iDisplayedScore;
    public int MinScoreUpdatePerFixedUpdate = 1;
    public float CountAcceleration = 0.01f;

    void OnEnable()
	{
        MainGameFacade.Events.Score.ScoreChangeEvent += ScoreChangeEvent;
		updateLabel();
	}

    void OnDisable()
	{
        if (MainGameFacade.Events.Score != null)
        {
            MainGameFacade.Events.Score.ScoreChangeEvent -= ScoreChangeEvent;
        }
	}

	//update the score every physics frame, so we can have a nice animation
	void FixedUpdate()
	{
		int score = ScoreHandler.Instance.Score;
		if (m_iDisplayedScore == score)
			return;

		// Each step is a fraction of the gap, at least MinScoreUpdatePerFixedUpdate, and clamped
		// at the target. A gap of 1000 at 0.01 adds 10, and a gap of 50 gives 0.5, which is raised
		// to 1. A lower score makes the gap negative, so the clamp snaps straight down.
		float speed = score - m_iDisplayedScore;

        speed *= CountAcceleration;

        if (speed < MinScoreUpdatePerFixedUpdate)
            speed = MinScoreUpdatePerFixedUpdate;

        m_iDisplayedScore += (int)speed;
		
		if (m_iDisplayedScore > score) 
			m_iDisplayedScore = score;
		
		updateLabel();
	}

	void ScoreChangeEvent(int scoreChange, int score)
	{
		updateLabel();
	}
	
	void updateLabel()
	{
		if (m_label == null)
			m_label = GetComponent<UILabel>();
		
		m_label.text = LocText.Instance.GetFormattedNumber(m_iDisplayedScore);
	}
}
