/*
 * Moves and scales the avatar over the splash start delay once splash time starts. Start
 * subscribes to the event, the handler records the avatar's starting transform, and Update
 * interpolates from there using real Unity time, clamped at the end values.
 */
using UnityEngine;

public class SplashTimeEffect : MonoBehaviour {

    public GameObject AvatarToCenter;
    public float AvatarEndYValue;
	public float AvatarEndScale;
	
	private Transform m_avatarTransform;
	private Vector3 m_avatarStartPosition;
	private Vector3 m_avatarStartScale;
	
	/// <summary>
	/// -1 means splash time has not started, so Update leaves the avatar alone.
	/// </summary>
	private float m_started = -1f;
	
	private void Start()
	{
		GameStateHandler.Instance.Events.SplashTimeStarted += SplashTimeStarted;
	}
	
	private void SplashTimeStarted()
	{
		m_started = Time.time;
		
		m_avatarTransform = AvatarToCenter.transform;
		
		m_avatarStartPosition = m_avatarTransform.position;
		m_avatarStartScale = m_avatarTransform.localScale;
	}
	
	private void Update()
	{
		if(m_started == -1f)
		{
			return;
		}
		
		// The fraction of the start delay that has passed, for example 1 s into a 2 s delay gives
		// 0.5.
		float interpolate = (1f / (float)CoreGameplay.Instance.ItemBalancing.SplashTimeStartDelay) * (Time.time - m_started);
		
		if(interpolate >= 1f)
		{
			interpolate = 1f;
		}
		
		// x moves toward 0 and y toward AvatarEndYValue; z is left unchanged.
		m_avatarTransform.position = new Vector3((0f - m_avatarStartPosition.x) * interpolate + m_avatarStartPosition.x,
		    (AvatarEndYValue - m_avatarStartPosition.y) * interpolate + m_avatarStartPosition.y, m_avatarTransform.position.z);
		
		// Each axis multiplies the starting scale by a blend from that scale to AvatarEndScale,
		// for example a start of 1 and end of 2 give 1.5 halfway; z keeps its starting value.
		m_avatarTransform.localScale = new Vector3(m_avatarStartScale.x * ((AvatarEndScale - m_avatarStartScale.x) * interpolate + m_avatarStartScale.x), 
		    m_avatarStartScale.y * ((AvatarEndScale - m_avatarStartScale.y) * interpolate + m_avatarStartScale.y), m_avatarStartScale.z);
	}
}
