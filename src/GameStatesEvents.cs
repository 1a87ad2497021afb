/*
 * Holds the game-state events and a Notify method for each. Every notify checks for subscribers
 * first, so raising an event with no listeners does nothing. SplashTimeMissleLaunchEvent is the
 * only one that carries data, the grid container the missile is aimed at. Clear drops every
 * subscriber at once and is called when the owning handler is destroyed.
 */
using UnityEngine;

public class GameStatesEvents
{
	public delegate void EventHandler();
	
    public event EventHandler WaterHeightChangedEvent;
	public event EventHandler FeverTimeStarted;
	public event EventHandler FeverTimeEnded;
	public event EventHandler SplashTimeStarted;
	
	public event System.Action OnJustBeforeSplashtime;
	
	public delegate void SplashTimeMissleLaunchHandler(GridElementContainer destination);
	public event SplashTimeMissleLaunchHandler SplashTimeMissleLaunchEvent;
	
	public void NotifyWaterHeightChange()
	{
		if(WaterHeightChangedEvent != null)
		{
			WaterHeightChangedEvent.Invoke();
		}
	}
	
	public void NotifyFeverTimeStarted()
	{
		if(FeverTimeStarted != null)
		{
			FeverTimeStarted.Invoke();
		}
	}
	
	public void NotifyFeverTimeEnded()
	{
		if(FeverTimeEnded != null)
		{
			FeverTimeEnded.Invoke();
		}
	}
	
	public void NotifyJustBeforeSplashtime()
	{
		if(OnJustBeforeSplashtime != null)
		{
			OnJustBeforeSplashtime();
		}
	}
	
	public void NotifySplashTimeStarted()
	{
		if(SplashTimeStarted != null)
		{
			SplashTimeStarted.Invoke();
		}
	}
	
	public void NotifySplashTimeMissleLaunch(GridElementContainer destination)
	{
		if(SplashTimeMissleLaunchEvent != null)
		{
			SplashTimeMissleLaunchEvent(destination);
		}
	}
	
	public  void Clear()
	{
		WaterHeightChangedEvent = null;
		FeverTimeStarted = null;
		FeverTimeEnded = null;
		SplashTimeStarted = null;
		OnJustBeforeSplashtime = null;
		SplashTimeMissleLaunchEvent = null;
	}
}
