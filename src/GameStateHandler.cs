/*
 * A single scene component that creates the splash and fever subsystems and their shared events,
 * starts fever tracking, and updates the splash time before the fever on every frame, so FeverTime
 * sees SplashTime.Running for the same frame.
 */
using UnityEngine;

using P31.ObjectBasedStates;

public class GameStateHandler : MonoBehaviour
{
	public static GameStateHandler Instance;
	
	public GameStateHandler()
	{
		Events = new GameStatesEvents();
		SplashTime = new SharkSplashTime();
		FeverTime = new FeverTime();
	}
	
	public GameStatesEvents Events
	{
		get;
		private set;
	}
	
	public SharkSplashTime SplashTime
	{
		get;
		private set;
	}
	
	public FeverTime FeverTime
	{
		get;
		private set;
	}

	void Awake()
	{
		// A second instance only logs a message; the newest one still becomes Instance.
		if(Instance != null)
		{
			Debug.Log("The gamestatehandler is already instanciated.");
		}

		Instance = this;
	}

	void Start()
	{
		FeverTime.Start();
	}

	void Update()
	{
		SplashTime.Update();
		FeverTime.Update();
	}

	void OnDestroy()
	{
		Instance = null;
		// Removes every event subscriber so nothing keeps a reference to the destroyed scene.
		Events.Clear();
	}
}
