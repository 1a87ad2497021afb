/*
 * Shows a tappable level marker on the world map. Its level number comes from the GameObject's
 * name. Its locked state and earned stars are recomputed from savegame or local game data at start
 * and after every sync, and LevelAdded is raised each time. UnlockLevel plays the unlock effect
 * and switches the icon partway through it, and Hit offers the area unlock, starts the tutorial
 * level or scrolls to the level.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Galvomex;

public class WorldmapLevel : WorldmapInputPoint
{
	public enum State
	{
		Locked,		// rotes Schloß
		Unlocked	// Level teilweise oder komplett. Unterscheidung nach Punkte
	}
	
	
	public event System.Action<WorldmapLevel> LevelAdded;
	
	
	
	public State UnlockedState 
	{
		get {
			return m_unlockedState;
		}
		set {
			m_unlockedState = value;
			// The sprite name is built from the enum name, so each State member needs a matching
			// sprite named Icon_ followed by that name.
			m_spriteLevel.SetSprite("Icon_" + m_unlockedState.ToString());
		}
	}

    public override bool IsVisible()
    {
        return m_spriteLevel.renderer.enabled;
    }
	
	public int ID 
	{
		get {
			// The ID is parsed once from the second '_'-separated part of the name, so 'Level_12'
			// gives 12. A failed TryParse stores 0, which stops further parsing, while a name
			// without '_' stays at -1 and is parsed again on every read.
			if ( m_iLevelID < 0 ) {
				string[] lName = name.Split( '_' );
				if ( lName != null && lName.Length > 1 ) {
					if ( int.TryParse( lName[ 1 ], out m_iLevelID ) ) {
						// The first read of ID can therefore change UnlockedState as a side
						// effect.
						if( m_iLevelID <= 1 ) {
							// Das erste Level ist immer unlocked
							UnlockedState = State.Unlocked;
						}
					}
				}
			}
			return m_iLevelID;
		}
	}
	
	public WorldmapTile ParentTile
	{
		get {
			// The tile is looked up only on the direct parent and then cached.
			if( m_parentTile == null )
				m_parentTile = transform.parent.GetComponent<WorldmapTile>();
			return m_parentTile;
		}
	}
	
	public Transform SlotAvatar
	{
		get {
			return m_trSlotAvatar;
		}
	}
	
	public Transform[] SlotsFriends
	{
		get {
			return m_arrSlotsFriends;
		}
	}
	
	public Transform RewardSlot
	{
		get {
		    return rewardSlot;
		}
	}
	
	
	private bool IsCurrentLevelUnlocked
	{
		get {
			return UnlockedState != State.Locked;
		}
	}
	
	[SerializeField]
	private tk2dSprite m_spriteLevel;

	[SerializeField]
	private tk2dSprite[] stars;
	
	[SerializeField]
	private GameObject starBaseParent;

	[SerializeField]
	private GameObject[] starBases;
	
	[SerializeField]
	private tk2dTextMesh m_textNumber;

	[SerializeField]
	private tk2dTextMesh numberShadow;
	
	[SerializeField]
	private Renderer m_rendDebug;
	
	[SerializeField]
	private Transform m_trUnlockAnimationAnchor;
	[SerializeField]
	private Transform m_trSlotAvatar;
	[SerializeField]
	private Transform[] m_arrSlotsFriends;

	[SerializeField]
	private Transform rewardSlot;
	
	private int m_iLevelID = -1;

	private WorldmapTile m_parentTile;
	
	private State m_unlockedState;
	
	#region UnityEvents
	
	
	
	void Start() 
	{
		m_rendDebug.enabled = false;
		
		// Set some basic values
		UnlockedState = State.Locked;
		InpuitRectSize = 128;
		// This is the first read of ID, after the state was set to Locked, so levels 1 and below
		// switch to Unlocked here; UpdateValues settles the rest.
		UpdateLevelText ();
		
		UpdateValues();
	}

	void Awake()
	{
		NotificationCenter.AddListener( OnSyncCompleted, NotificationType.SyncCompleted );
	}
	void OnDestroy()
	{
		NotificationCenter.RemoveListener( OnSyncCompleted, NotificationType.SyncCompleted );
	}

	protected virtual void OnSyncCompleted( Notification note )
	{
		UpdateValues();
	}
	
	#endregion
	
	public IEnumerator UnlockLevel()
	{
		Object anim = Resources.Load("MenuWorldmap/FX/FX_Worldmap_LevelUnlock");
		GameObject go = Instantiate(anim as GameObject, m_trUnlockAnimationAnchor.position, m_trUnlockAnimationAnchor.rotation) as GameObject;
		go.transform.parent = m_trUnlockAnimationAnchor;
		
		SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/Worldmap/Unlock_Level");
		// Wait until animation is done
		yield return new WaitForSeconds(0.25f);

		// The icon switches 0.25 s into the effect, and the effect object is destroyed 0.1 s after
		// the further 0.15 s wait.
		UnlockedState = State.Unlocked;

		// Wait a bit more, so the animation can fade out :)
		yield return new WaitForSeconds(0.15f);
		
		Destroy(go, 0.1f);
	}
	
	public void UpdateValues()
	{
		int id = this.ID;
		
		// ToDictionary throws if two entries share a LevelID.
		var levels = OnlineRequestSwitch.UseOnlineRequest ? ClientHandler.Instance.CurrentSavegame.Levels.ToDictionary(kvp => kvp.LevelID, kvp => kvp) :
			GameData.Instance.GetLevels().ToDictionary(kvp => kvp.LevelID, kvp => kvp);

		// Has this level data?
		if ( levels.ContainsKey( id ) ) {
			// Any stored data for a level counts as unlocked, whatever HighestUnlockedLevel says.
			RsSaveGame.LevelData lvlData = levels[ id ];
			
			// Level unlocked
			UnlockedState = State.Unlocked;
		
			// Update Stars
			UpdateStars( lvlData.Ducks );
		} else {
			// Does not have this level data

			// Level unlocked ?
			this.UnlockedState = ( id <= ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel ? State.Unlocked : State.Locked );
			UpdateStars( 0 );
		}

		if( LevelAdded != null )
			LevelAdded( this );
	}

	// Update level stars and unlocked value
	private void UpdateStars( int starCount )
	{
		starBaseParent.SetActive(IsCurrentLevelUnlocked);

		UpdateStarsState(starCount);
	}

	private void UpdateStarsState(int starCount)
	{
		// Each star slot shows either its earned star or its empty base; for example, 2 ducks with
		// three stars shows stars 0 and 1 and base 2. starBases needs at least as many entries as
		// stars.
		for (int i = 0; i < stars.Length; i++)
		{
			var wasStarEarned = i < starCount;
			UpdateStarState (i, wasStarEarned);
		}
	}

	private void UpdateStarState(int index, bool wasStarEarned)
	{
		stars [index].gameObject.SetActive (wasStarEarned);
		starBases [index].SetActive (wasStarEarned == false);
	}

	private void UpdateLevelText()
	{
		m_textNumber.text = ID.ToString ();
		numberShadow.text = m_textNumber.text;
	}
	
	public override void Hit()
	{
		if( UnlockedState == State.Locked )
		{
			// The next level behind an area's duck gate offers the area's unlock trade.
			if( ID == ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel + 1 && ClientHandler.Instance.CurrentSavegame.DucksToUnlock( ID ) > 0 )
				AdditiveUI.Open( HP.Scenes.PopupAreaUnlock );
			return;
		}

        if (TutorialLevel2GameStart.ShouldApply(ID))
        {
            ClientHandler.Instance.MainGameClient.LevelToLoad = ID;
            WorldmapTutorialHook.Solve();

            // PrepareMainGame runs through the loader's preload hook, after LevelToLoad has been
            // set above.
            LoadSceneHelper.Instance.PreLoadDelegate += ClientHandler.Instance.MainGameClient.PrepareMainGame;
            LoadSceneHelper.Load("GameMain");
        }
		else
		{
			// Scroll to the level and open the infobox
			WorldmapScroller.Instance.ScrollToLevel( ID );

			// Play sound
			SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/General/UI_Button_Click");
		}
	}
}
