/*
 * Central scene component reached through the static Instance. It owns the grid, gameplay logic,
 * input, custom time, pause handle, tutorial and update injectors, and exposes the data providers
 * held by its provider handler. Awake publishes Instance and picks board layout values by screen
 * aspect, and Start starts the grid and injectors. Update ticks time, input, grid, logic and
 * injectors in that fixed order each frame. OnDestroy releases the tutorial and injectors, clears
 * Instance and the providers, and empties the logic and grid event lists.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Core gameplay. Person could work with, through serialized fields
/// </summary>
[RequireComponent (typeof (DummyProvider))]
public class CoreGameplay : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and reset to null in OnDestroy; a second instance replaces the first after only
	/// a log message.
	/// </summary>
	public static CoreGameplay Instance = null;

	private readonly MainGameProviderHandler m_providerHandler = 
		new MainGameProviderHandler();
	public MainGameProviderHandler ProviderHandler
	{
		get{
			return m_providerHandler;
		}
	}
	public LevelDataProvider		LevelDataProvider		{get{return m_providerHandler.LevelDataProvider;}}
	public EnemyDataProvider		EnemyDataProvider		{get{return m_providerHandler.EnemyDataProvider;}}
	public AvatarDataProvider		AvatarDataProvider		{get{return m_providerHandler.AvatarDataProvider;}}
	public BlockDataProvider		BlockDataProvider		{get{return m_providerHandler.BlockDataProvider;}}
	public ItemBalancing			ItemBalancing			{get{return m_providerHandler.ItemBalancing;}}
	public VisualDataProvider		VisualProvider			{get{return m_providerHandler.VisualProvider;}}
	public VisualEffectDataProvider	VisualEffectProvider	{get{return m_providerHandler.VisualEffectProvider;}}
	public DummyProvider			DummyProvider			{get{ return m_providerHandler.DummyProvider; }}
	
	public readonly ScriptExistenceHandler<MainGamePauseHandler> Pause
		= new ScriptExistenceHandler<MainGamePauseHandler>();
	public readonly MaingameTimeHandler CustomTime = new MaingameTimeHandler();

	public bool		SendServerData{get;set;}
	public float	AspectRatioChange = 1.78f;
	
	private readonly Grid			m_grid = new Grid();
	private readonly GameplayLogic	m_gameplayLogic = new GameplayLogic();
	private readonly GameInput		m_input = new GameInput();
	
	/// <summary>
	/// Tutorial and InjectorHandler are created here, so they already exist when Awake calls
	/// Tutorial.Init.
	/// </summary>
	public CoreGameplay()
	{
		SendServerData = true;
		Tutorial = new GameMainTutorialHandler();
		InjectorHandler = new UpdateInjectorHandler();
	}
	
	/// <summary>
	/// Each array needs at least two entries set in the inspector. Index 0 is used for tall screens
	/// and index 1 otherwise, and calcAspect copies the chosen entry into the matching m_f
	/// property.
	/// </summary>
	public float[] BoardHeight;	
	public float[] BoardY;
	public float[] BlockScale;
	public float[] BlockInputRadius;
	public float[] BoardWidthScale;
	public float m_fBoardHeight{get;set;}
	public float m_fBoardY{get;set;}
	public float m_fBlockScale{get;set;}
	public float m_fBlockInputRadius{get;set;}
	public float m_fBoardWidthScale{get;set;}
	

	public GameplayLogic Logic{
		get{
			return m_gameplayLogic;
		}
	}
	public Grid Grid{
		get{
			return m_grid;
		}
	}
	public GameInput Input{
		get{
			return m_input;
		}
	}
	
	public GameObject Anchor;
	public GameObject BlockType;
	public GameObject GridType;
	
	/// <summary>
	/// The P key pauses the editor; Escape toggles pause through Pause.Script, so a pause handler
	/// must have been registered.
	/// </summary>
	private void Update()
	{		
		CustomTime.Update();
		m_input.Update();
		m_grid.Update();
		m_gameplayLogic.Update();
		InjectorHandler.Update();
		
		if(UnityEngine.Input.GetKeyDown(KeyCode.P))
			Debug.Break();
		
		if(UnityEngine.Input.GetKeyDown(KeyCode.Escape))
			Pause.Script.TogglePause(MainGamePauseHandler.State.Pause);
	}
	
	public void SetGamePause(bool pause)
	{
		if(pause)
		{
			Pause.Script.Set(MainGamePauseHandler.State.Pause);
		}
		else
		{
			Pause.Script.Set(MainGamePauseHandler.State.NoPause);
		}
	}
	
	public GameMainTutorialHandler Tutorial
	{
		get; private set;
	}
	
	public UpdateInjectorHandler InjectorHandler
	{
		get; private set;
	}
	
	/// <summary>
	/// Initialize and fill everything with data.
	/// </summary>
	private void Awake()
	{
		if(Instance != null)
		{
			Debug.Log("The core gameplay is already instanciated.");
		}
		Instance = this;

		calcAspect();
		Tutorial.Init();
		CustomTime.Start();
	}
	
	void Start()
	{
		UnityEngine.Input.multiTouchEnabled = false;
		UnityEngine.Input.simulateMouseWithTouches = true;
		
		m_grid.Start();
		InjectorHandler.Start();
	}
	
	void OnDestroy()
	{
		Tutorial.Release();
		InjectorHandler.OnDestroy();
		Instance = null; 
		m_providerHandler.Clear();
		Logic.Events.Clear();
		Grid.Events.Clear();
	}
	
	/// <summary>
	/// Depending on the current aspect, the y position and the height of the board
	/// gets calculated. 
	/// </summary>
	private void calcAspect()
	{
		// Height over width, so portrait screens give values above 1; e.g. 1920x1080 gives about
		// 1.777, not above the default 1.78, so index 1 is used.
		float aspect = (float)Screen.height/(float)Screen.width;
		if(aspect > AspectRatioChange)//16:9
		{
			m_fBoardHeight = BoardHeight[0];
			m_fBoardY = BoardY[0];
			// Scales blocks for boards beyond 6 rows by 7 columns, e.g. 8 rows gives 6/8 = 0.75
			// when that is the smaller factor.
			m_fBlockScale = BlockScale[0] * Mathf.Min(6f/LevelDataProvider.Rows, 7f/LevelDataProvider.Columns);
			m_fBlockInputRadius = BlockInputRadius[0];
			m_fBoardWidthScale = BoardWidthScale[0];
		}
		else
		{
			m_fBoardHeight = BoardHeight[1];
			m_fBoardY = BoardY[1];
			m_fBlockScale = BlockScale[1] * Mathf.Min(6f/LevelDataProvider.Rows, 7f/LevelDataProvider.Columns);
			m_fBlockInputRadius = BlockInputRadius[1];
			 m_fBoardWidthScale = BoardWidthScale[1];
		}
	}
}
