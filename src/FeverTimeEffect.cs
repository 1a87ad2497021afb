/*
 * Drives the water backdrop and sprite dimming for fever time. Start spawns the Water prefab under
 * the gameplay anchor, starts its normal animation and subscribes to the fever and selection-flush
 * events. Fever start darkens the listed sprites and switches the water animation; fever end
 * restores them unless splash time is running. Each FixedUpdate eases a smoothed height toward the
 * fever state's target, adds the largest active combo-wave bump and moves the water through
 * WaterHeight.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeverTimeEffect : MonoBehaviour
{
	public float ZeroY = -1.5f;
	
	public GameObject Water;
	
	public float WaterSpeed = 0.03f;
	
	public AnimationCurve ComboWave = AnimationCurve.Linear(0f, 0f, 1f, 0f);
	public float ComboWaveTime = 2f;
	
	public GameObject[] SpritesToDarken;
	public float DarknessAmount = 0.1f;

	private GameObject m_water = null;
	private Transform m_waterTransform = null;
	private Animation m_waterAnimation = null;
	
	private const string CWaterAnimationNormal = "WaterAnimationNormal";
	private const string CWaterAnimationFever = "WaterAnimationFever";
	private const string CWaterAnimationFeverToNormal = "WaterAnimationFeverToNormal";
	
	private float m_fWaterHeight = -1f;
	private float m_fOneY = 0;
	
	private float m_fWaterHeightOffset = 0.0f;
	
	private float m_actualWaterHeight = 0.0f;

	private float WaterHeight
	{
		get
		{
			return m_actualWaterHeight;
		}
		set
		{
			if (m_actualWaterHeight == value)
				return;
			
			m_actualWaterHeight = value;
			
			Vector3 pos = m_waterTransform.position;
			
			// Maps a normalized height to world Y: with ZeroY -1.5 and m_fOneY 0, height 0 gives
			// -1.5, 0.5 gives -0.75 and 1 gives 0.
			float y = m_actualWaterHeight * (m_fOneY - ZeroY) + ZeroY;
			
			m_waterTransform.position = new Vector3(pos.x, y, pos.z); 
		}
	}
	
	/// <summary>
	/// Start times of qualifying selections, appended in time order so the oldest is first and
	/// FixedUpdate can trim from the front.
	/// </summary>
	LinkedList<float> m_waveList = new LinkedList<float>();
	
	void Start()
	{
		m_water = Instantiate(Water) as GameObject;
		m_water.transform.parent = CoreGameplay.Instance.Anchor.transform;
		
		m_waterTransform = m_water.transform;
		
		m_waterAnimation = m_water.transform.FindChild("Anchor").FindChild("WaterBGFX_MainGame").GetComponent<Animation>();
		
		m_waterAnimation.Play(CWaterAnimationNormal);
		
		GameStateHandler.Instance.Events.FeverTimeStarted += FeverTimeStarted;
		GameStateHandler.Instance.Events.FeverTimeEnded += FeverTimeEnded;
		
		WaterHeight = 0.0f;
		
		CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += SelectionFlushEvent;
	}
	
	private void SelectionFlushEvent(List<Block> selection)
	{
		// Only selections of at least the match size start a wave.
		if (selection.Count >= CoreGameplay.Instance.Logic.BlockSelection.MatchNumber)
		{
			m_waveList.AddLast(Time.time);
		}
	}

	private void FeverTimeEnded()
	{
		if (!GameStateHandler.Instance.SplashTime.Running)
		{
			foreach (GameObject o in SpritesToDarken)
			{
				applyDarkness(o, 1f);
			}
		}
		
		m_waterAnimation.Play(CWaterAnimationFeverToNormal);
	}
	
	private void FeverTimeStarted()
	{
		foreach (GameObject o in SpritesToDarken)
		{
			applyDarkness(o, DarknessAmount);
		}
		
		m_waterAnimation.Play(CWaterAnimationFever);
	}
	
	private void applyDarkness(GameObject o, float darkness)
	{
		tk2dSprite sprite = o.GetComponent<tk2dSprite>();
		
		sprite.color = new Color(darkness, darkness, darkness);
	}
	
	void FixedUpdate()
	{
		// Drops waves older than ComboWaveTime, so each remaining wave's elapsed fraction stays
		// between 0 and 1.
		while (m_waveList.Count > 0 && m_waveList.First.Value + ComboWaveTime < Time.time)
		{
			m_waveList.RemoveFirst();
		}
		
		float fTargetWaterHeight = GameStateHandler.Instance.FeverTime.WaterHeight;
		
		if (WaterHeight > fTargetWaterHeight)
		{
			// Moves m_fWaterHeight by WaterSpeed of the gap each step: from -1 toward target 0 at
			// speed 0.03 it becomes -0.97.
			m_fWaterHeight -= (m_fWaterHeight - fTargetWaterHeight) * WaterSpeed;
		}
		else
		{
			m_fWaterHeight += (fTargetWaterHeight - m_fWaterHeight) * WaterSpeed;
		}
		
		m_fWaterHeightOffset = 0.0f;
		
		foreach (float startTime in m_waveList)
		{
			// With ComboWaveTime 2, a wave started 1 second ago samples the curve at 0.5;
			// overlapping waves take the highest value rather than a sum.
			float elapsed = (1.0f / ComboWaveTime) * (Time.time - startTime);
			
			m_fWaterHeightOffset = Mathf.Max(m_fWaterHeightOffset, ComboWave.Evaluate(elapsed));
		}
		
		WaterHeight = m_fWaterHeight + m_fWaterHeightOffset;
	}
}
