/*
 * Shows current/total enemy progress, refreshing on enable and on each new enemy. It deactivates
 * its own object when splash time starts. The subscriptions follow enable and disable, so hiding
 * it also unsubscribes.
 */
using UnityEngine;

public class UIEnemyCountLabel : MonoBehaviour {
	
	private UILabel m_label;

	void OnEnable()
	{
        MainGameFacade.Events.Combat.NewEnemyEvent  += NewEnemyEvent;
        GameStateHandler.Instance.Events.SplashTimeStarted += OnSplashTimeStarted;
        updateLabel();
    }

    void OnDisable()
	{
        if (MainGameFacade.Events.Combat != null)
        {
            MainGameFacade.Events.Combat.NewEnemyEvent -= NewEnemyEvent;
        }
        if(GameStateHandler.Instance != null)
        {
            GameStateHandler.Instance.Events.SplashTimeStarted -= OnSplashTimeStarted;
        }
    }

    void OnSplashTimeStarted()
    {
        gameObject.SetActive(false);
    }

	void NewEnemyEvent(Enemy enemy)
	{
		updateLabel();
	}

	/// <summary>
	/// Builds the text from the current enemy index and the enemy HP list length; index 2 with 5
	/// entries shows 3/5. The label is fetched lazily because this first runs from OnEnable.
	/// </summary>
	void updateLabel()
	{
		if (m_label == null)
			m_label = GetComponent<UILabel>();
		//we increment by one since the enemies are at a 0 index
		
		m_label.text = (CombatHandler.Instance.Enemies.CurrentIndex + 1) + "/" + CoreGameplay.Instance.EnemyDataProvider.EnemyHP.Length;
	
	}
}
