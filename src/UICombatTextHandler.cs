/*
 * Spawns floating combat text from the "CombatText" pool under this transform. Score popups appear
 * at their source and avatar damage appears at once. Enemy damage is summed over a short window
 * and shown as one label from Update.
 */
using UnityEngine;


public class UICombatTextHandler : MonoBehaviour {

	public UICombatTextLabel ScoreLabelPrefab;
	public UICombatTextLabel EnemyDamageLabelPrefab;
	public UICombatTextLabel AvatarDamageLabelPrefab;
	/// <summary>
	/// Seconds that enemy damage is collected before it is shown as a single number.
	/// </summary>
	public float EnemyDamageSumTime = 0.2f;
	
	private Transform m_transform;
	private PathologicalGames.SpawnPool m_pool;

	private float m_damage;
	/// <summary>
	/// Time at which the summed enemy damage is shown; it is set only when a new window starts.
	/// </summary>
	private float m_nextPush;

	void Start () {
		m_transform = gameObject.transform;
		m_pool = PathologicalGames.PoolManager.Pools["CombatText"];
		ScoreHandler.Instance.Events.ScoreSourceEvent += ScoreSourceEvent;
		CombatHandler.Instance.Events.DamageReceivedEvent += DamageReceivedEvent;
		CombatHandler.Instance.Events.DamageReceivedByAvatarEvent += DamageReceivedByAvatarEvent;
	}

	void DamageReceivedByAvatarEvent(int pointsOfDamage, CombatHandler.DamageType damageType, Avatar avatar)
	{
		if (pointsOfDamage == 0)
			return;
		ShowCharacterDamage(AvatarDamageLabelPrefab, pointsOfDamage);
	}	
	
	private void ShowCharacterDamage(UICombatTextLabel labelPrefab, int damage)
	{
		// The spawned label is placed at the prefab's own local position.
		Transform t = labelPrefab.gameObject.transform;
        UICombatTextLabel l = m_pool.Spawn(t, m_transform).gameObject.GetComponent<UICombatTextLabel>();
		Vector3 position = t.localPosition;
		string text = "-" + LocText.Instance.GetFormattedNumber(damage);
		l.Show(position, text, m_pool);
	}

	void DamageReceivedEvent (int pointsOfDamage, CombatHandler.DamageType damageType, Enemy enemy)
	{
		pushDamage(pointsOfDamage);
	}

	void pushDamage(int damage)
	{
		// Only the first hit of a window sets the deadline, and later hits add without extending
		// it. For example, with 0.2 s, hits of 30 at t=1.0 and 20 at t=1.1 give one "-50" label
		// just after t=1.2.
		if (m_damage == 0)
			m_nextPush = Time.time + EnemyDamageSumTime;
		m_damage += damage;
	}

	void ScoreSourceEvent(Vector3 source, int score)
	{
		if(score == 0)
			return;

        UICombatTextLabel l = m_pool.Spawn(ScoreLabelPrefab.gameObject.transform, m_transform).gameObject.GetComponent<UICombatTextLabel>();
		string text = LocText.Instance.GetFormattedNumber(score);
		l.Show(source, text, m_pool);
	}

	void Update () {
		if (m_damage == 0)
			return;
		if (m_nextPush < Time.time)
		{
			// The float sum is truncated to int, and resetting to zero opens the next window.
			ShowCharacterDamage(EnemyDamageLabelPrefab, (int)m_damage);
			m_damage = 0;
		}
	}
}
