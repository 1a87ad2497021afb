/*
 * Debug cheats for the main game scene, driven by keys and by taps on board cells. Update and
 * FixedUpdate poll the keyboard. SelectionFlushEvent keeps a short window of recently tapped
 * single cells, and handleCheats runs each tap-code check against that window in turn. Two cheats
 * reload GameMain with LevelToLoad set to 0. The hard variant leaves a marker GameObject behind,
 * and WorldMapDataLoader_OnPreLoad reads that marker on the next preload to pick easy or hard
 * setup. The hard/easy choice is kept in m_hard, which the avatar-damage handler reads to decide
 * whether to auto-heal on level 0.
 */
using System.Collections.Generic;
using Galvomex;
using Debug = Galvomex.Debug;
using UnityEngine;


public class GameMainCheatHandler : MonoBehaviour
{
    /// <summary>
    /// Registered with this component in Start and cleared in OnDestroy.
    /// </summary>
    private ScriptExistenceHandler<GameMainCheatHandler> Instance = new ScriptExistenceHandler<GameMainCheatHandler>(null);

    /// <summary>
    /// Name of the marker GameObject. startCheatLevelHard creates it with DontDestroyOnLoad so it
    /// survives the scene reload, and WorldMapDataLoader_OnPreLoad finds it and destroys it.
    /// </summary>
    private const string HardCheatLevel = "MakeHardCheatLevel";

    /// <summary>
    /// Set only by WorldMapDataLoader_OnPreLoad when the hard marker was found; while true,
    /// DamageReceivedByAvatarEvent skips its level-0 heal.
    /// </summary>
    private bool m_hard;

    public GameMainCheatHandler()
    {
        // Hooked up in the constructor, so the preload hook exists before any of this component's
        // Unity callbacks run.
        WorldMapDataLoader.OnPreLoad += WorldMapDataLoader_OnPreLoad;
    }

    // Properties
    public bool CheatsActive { get; private set; }

    private void Update()
    {
        // M starts the repeater simulator with automatic play, and Comma starts it with
        // playForYourself set; Create returns the running instance if one exists.
        if (Input.GetKeyDown(KeyCode.M))
        {
            GameRepeaterSimulator.Create(false);
        }

        if (Input.GetKeyDown(KeyCode.Comma))
        {
            GameRepeaterSimulator.Create(true);
        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            // Return runs the same steps as fastPlay: score goals become 1, 2 and 3, the avatar
            // drops to 1 HP, splashes begin and 5 points are added.
            CoreGameplay.Instance.LevelDataProvider.ScoreGoal[0] = 1;
            CoreGameplay.Instance.LevelDataProvider.ScoreGoal[1] = 2;
            CoreGameplay.Instance.LevelDataProvider.ScoreGoal[2] = 3;

            CombatHandler.Instance.Avatar.HitPoints = 1;
            GameStateHandler.Instance.SplashTime.BeginSplashes();
            ScoreHandler.Instance.AddScore(5);
        }
    }

    private void FixedUpdate()
    {
        if (Input.GetKey(KeyCode.O))
        {
            Enemy enemy = CombatHandler.Instance.Enemies.Current;
            if (enemy != null)
            {
                // Locks onto the first enemy damaged while O is held, so when the current enemy
                // changes mid-hold, the new one is left alone until O is released.
                if (m_damagedEnemy == enemy || m_damagedEnemy == null)
                {
                    m_damagedEnemy = enemy;
                    // Deals 3% of max HP per physics step, truncated: MaxHitPoints 1000 gives 30 a
                    // step, and anything under 34 gives 0.
                    CombatHandler.Instance.MakeCustomDamage((int) (enemy.MaxHitPoints*0.03f),
                        CombatHandler.DamageType.CheatDamage);
                }
            }
        }
        else
        {
            // Releasing O clears the lock so the next hold can target whichever enemy is current.
            m_damagedEnemy = null;
        }

        if (Input.GetKey(KeyCode.I))
        {
            CombatHandler.Instance.Avatar.ReceiveDamage(10, CombatHandler.DamageType.CheatDamage);
        }
    }

    private void WorldMapDataLoader_OnPreLoad()
    {
        // Acts only when the client exists and level index 0 is being loaded, which is the level
        // both cheat-level codes request.
        if (ClientHandler.Instance == null ||
            ClientHandler.Instance.MainGameClient.LevelToLoad != 0)
        {
            return;
        }

        // The marker is present only after the hard cheat-level code; a null result means easy
        // mode.
        GameObject hard = GameObject.Find(HardCheatLevel);

        GameObject text = GameObject.Find("StartFadeText");
        if (text != null)
        {
            tk2dTextMesh textMesh = text.GetComponent<tk2dTextMesh>();
            if (textMesh != null)
            {
                // Labels the start text "CHEATLEVEL" with EASY or HARD, if the text object and its
                // tk2d mesh exist.
                textMesh.text = "CHEATLEVEL\n" + (hard == null ? "= EASY =" : "= HARD =");
            }
        }


        if (hard == null)
        {
            // Easy mode multiplies the avatar's rounds by 100, e.g. 5 rounds become 500.
            CoreGameplay.Instance.AvatarDataProvider.NumberOfRounds *= 100;
            return;
        }
        // Destroying the marker makes a later plain reload of level 0 come up in easy mode unless
        // the hard code is entered again.
        Destroy(hard);
        m_hard = true;


        AvatarDataProvider avatar = CoreGameplay.Instance.AvatarDataProvider;
        // Hard mode empties every active item slot holding ColorKiller or MoreGreen.
        for (int i = 0; i < avatar.ActiveItems.Length; i++)
        {
            if (avatar.ActiveItems[i] == Items.Type.ColorKiller)
            {
                avatar.ActiveItems[i] = Items.Type.Empty;
            }
            if (avatar.ActiveItems[i] == Items.Type.MoreGreen)
            {
                avatar.ActiveItems[i] = Items.Type.Empty;
            }
        }
    }

    private int m_maxLevelToLoad;

    private void Awake()
    {
        // Upper bound for the level-unlock chain; winlevel stops once m_levelToUnlock exceeds it.
        m_maxLevelToLoad = ClientHandlerInfo.Data.MaxLevel;
    }

    /// <summary>
    /// Enemy that the held O key is currently allowed to damage; null when O is up.
    /// </summary>
    private Enemy m_damagedEnemy = null;
    /// <summary>
    /// Size of the tap window; SelectionFlushEvent trims m_selectedContainer to at most this many
    /// entries.
    /// </summary>
    private float m_cheatInputBuffer = 4;

    /// <summary>
    /// Containers of the most recent single-block selections, oldest first; every cheat check reads
    /// this window.
    /// </summary>
    private LinkedList<GridElementContainer> m_selectedContainer = new LinkedList<GridElementContainer>();
    /// <summary>
    /// Next level the unlock chain submits; starts at 1 and only grows, so once it passes
    /// m_maxLevelToLoad later unlock codes do nothing.
    /// </summary>
    private int m_levelToUnlock = 1;

    // Called before the first frame update. This step happens after all of the instantiated Awake.
    private void Start()
    {
        CheatsActive = true;
        Instance.Notify(this);

        // Both handlers feed the cheats: board selections build the tap window, and avatar damage
        // drives the level-0 auto-heal.
        CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += SelectionFlushEvent;
        CombatHandler.Instance.Events.DamageReceivedByAvatarEvent += DamageReceivedByAvatarEvent;

        // Only a spawner on this same GameObject is switched to Hard; none is searched for
        // elsewhere.
        GridRandomElementSpawner spawner = gameObject.GetComponent<GridRandomElementSpawner>();
        if (spawner != null)
        {
            spawner.Hard = true;
        }
    }

    // Cleanup
    private void OnDestroy()
    {
        CheatsActive = false;
        Instance.Clear();
    }

    private void DamageReceivedByAvatarEvent(int pointsOfDamage, CombatHandler.DamageType damageType,
        Avatar avatar)
    {
        // Easy level 0 refills the avatar when it falls below half: MaxHitPoints 200 at 99 HP
        // gives 0.495 and heals to 200, while 100 HP gives exactly 0.5 and does not.
        if (CoreGameplay.Instance.LevelDataProvider.LevelIndex == 0 && !m_hard &&
            ((float) avatar.HitPoints/avatar.MaxHitPoints) < 0.5f)
        {
            avatar.HitPoints = avatar.MaxHitPoints;
        }
    }

    private void SelectionFlushEvent(List<Block> selection)
    {
        // Any multi-block selection wipes the window, so a code must be entered as uninterrupted
        // single-cell taps.
        if (selection.Count > 1)
        {
            m_selectedContainer.Clear();
            return;
        }

        // Appends the tapped cell and drops the oldest ones past the window size: with taps A, B,
        // C, D already stored, tapping E leaves B, C, D, E.
        m_selectedContainer.AddLast(selection[0].Container);
        while (m_selectedContainer.Count > m_cheatInputBuffer)
        {
            m_selectedContainer.RemoveFirst();
        }

        // Checks run after every single tap, so a code fires as soon as its last cell enters the
        // window.
        handleCheats();
    }

    private void handleCheats()
    {
        // Every check except fastPlay clears the window on a match, so the checks after it see
        // fewer than four entries and return. fastPlay leaves its cells in the window until later
        // taps push them out.
        startCheatLevel();
        startCheatLevelHard();
        makeHeal();
        unlockLevel();
        shareFacebook();
        cheatDonuts();
        automaticChaining();
        fastPlay();
        resetTutorial();
        showSpec();
    }

    #region CHEATBUTTONS

    private void showSpec()
    {
        // The window holds at most four entries and the four flags need four different cells, so
        // the code is exactly the last four taps in any order.
        if (m_selectedContainer.Count < 4)
        {
            return;
        }

        bool topLeft = false, bottomRight = false, topRight = false, bottomLeft = false;
        // The flag names do not describe these cells; only the coordinates (5,5), (6,4), (5,2) and
        // (6,1) matter.
        foreach (var gridElementContainer in m_selectedContainer)
        {
            if (gridElementContainer.BoardX == 5 && gridElementContainer.BoardY == 5)
            {
                topLeft = true;
            }
            if (gridElementContainer.BoardX == 6 && gridElementContainer.BoardY == 4)
            {
                bottomRight = true;
            }
            if (gridElementContainer.BoardX == 5 && gridElementContainer.BoardY == 2)
            {
                topRight = true;
            }
            if (gridElementContainer.BoardX == 6 && gridElementContainer.BoardY == 1)
            {
                bottomLeft = true;
            }
        }

        if (topLeft && bottomRight && topRight && bottomLeft)
        {
            // Writes device, graphics, OS, processor and memory properties from SystemInfo to the
            // log, two per message.
            Debug.Log("deviceModel: " + SystemInfo.deviceModel + "\n" +
                      "deviceName: " + SystemInfo.deviceName);
            Debug.Log("deviceType: " + SystemInfo.deviceType + "\n" +
                      "deviceUniqueIdentifier: " + SystemInfo.deviceUniqueIdentifier);
            Debug.Log("graphicsDeviceID: " + SystemInfo.graphicsDeviceID + "\n" +
                      "graphicsDeviceName: " + SystemInfo.graphicsDeviceName);
            Debug.Log("graphicsDeviceVendor: " + SystemInfo.graphicsDeviceVendor + "\n" +
                      "graphicsDeviceVendorID: " + SystemInfo.graphicsDeviceVendorID);
            Debug.Log("graphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion + "\n" +
                      "graphicsMemorySize: " + SystemInfo.graphicsMemorySize);
            Debug.Log("graphicsPixelFillrate: " + SystemInfo.graphicsPixelFillrate + "\n" +
                      "graphicsShaderLevel: " + SystemInfo.graphicsShaderLevel);
            Debug.Log("maxTextureSize: " + SystemInfo.maxTextureSize + "\n" +
                      "npotSupport: " + SystemInfo.npotSupport);
            Debug.Log("operatingSystem: " + SystemInfo.operatingSystem + "\n" +
                      "processorCount: " + SystemInfo.processorCount);
            Debug.Log("processorType: " + SystemInfo.processorType + "\n" +
                      "supportedRenderTargetCount: " + SystemInfo.supportedRenderTargetCount);
            Debug.Log("supports3DTextures: " + SystemInfo.supports3DTextures + "\n" +
                      "supportsAccelerometer: " + SystemInfo.supportsAccelerometer);
            Debug.Log("supportsComputeShaders: " + SystemInfo.supportsComputeShaders + "\n" +
                      "supportsGyroscope: " + SystemInfo.supportsGyroscope);
            Debug.Log("supportsImageEffects: " + SystemInfo.supportsImageEffects + "\n" +
                      "supportsInstancing: " + SystemInfo.supportsInstancing);
            Debug.Log("supportsLocationService: " + SystemInfo.supportsLocationService + "\n" +
                      "supportsRenderTextures: " + SystemInfo.supportsRenderTextures);
            Debug.Log("supportsRenderToCubemap: " + SystemInfo.supportsRenderToCubemap + "\n" +
                      "supportsShadows: " + SystemInfo.supportsShadows);
            Debug.Log("supportsSparseTextures: " + SystemInfo.supportsSparseTextures + "\n" +
                      "supportsStencil: " + SystemInfo.supportsStencil);
            Debug.Log("supportsVertexPrograms: " + SystemInfo.supportsVertexPrograms + "\n" +
                      "supportsVibration: " + SystemInfo.supportsVibration);
            Debug.Log("systemMemorySize: " + SystemInfo.systemMemorySize + "\n" +
                      "something: yes");

            m_selectedContainer.Clear();
        }
    }

    private void fastPlay()
    {
        if (m_selectedContainer.Count < 4)
        {
            return;
        }

        bool topLeft = false, bottomRight = false, topRight = false, bottomLeft = false;
        // Code cells are (1,0), (1,5), (5,0) and (5,5).
        foreach (var gridElementContainer in m_selectedContainer)
        {
            if (gridElementContainer.BoardX == 1 && gridElementContainer.BoardY == 0)
            {
                topLeft = true;
            }
            if (gridElementContainer.BoardX == 1 && gridElementContainer.BoardY == 5)
            {
                bottomRight = true;
            }
            if (gridElementContainer.BoardX == 5 && gridElementContainer.BoardY == 0)
            {
                topRight = true;
            }
            if (gridElementContainer.BoardX == 5 && gridElementContainer.BoardY == 5)
            {
                bottomLeft = true;
            }
        }

        if (topLeft && bottomRight && topRight && bottomLeft)
        {
            // Same end-of-level shortcut as the Return key in Update.
            CoreGameplay.Instance.LevelDataProvider.ScoreGoal[0] = 1;
            CoreGameplay.Instance.LevelDataProvider.ScoreGoal[1] = 2;
            CoreGameplay.Instance.LevelDataProvider.ScoreGoal[2] = 3;

            CombatHandler.Instance.Avatar.HitPoints = 1;
            GameStateHandler.Instance.SplashTime.BeginSplashes();
            ScoreHandler.Instance.AddScore(5);
        }
    }

    private void resetTutorial()
    {
        if (m_selectedContainer.Count < 4)
        {
            return;
        }

        bool topLeft = false, bottomRight = false, topRight = false, bottomLeft = false;
        // Code cells are (3,5), (3,3), (2,2) and (4,2).
        foreach (var gridElementContainer in m_selectedContainer)
        {
            if (gridElementContainer.BoardX == 3 && gridElementContainer.BoardY == 5)
            {
                topLeft = true;
            }
            if (gridElementContainer.BoardX == 3 && gridElementContainer.BoardY == 3)
            {
                bottomRight = true;
            }
            if (gridElementContainer.BoardX == 2 && gridElementContainer.BoardY == 2)
            {
                topRight = true;
            }
            if (gridElementContainer.BoardX == 4 && gridElementContainer.BoardY == 2)
            {
                bottomLeft = true;
            }
        }

        if (topLeft && bottomRight && topRight && bottomLeft)
        {
            // Resets all tutorial state through the tutorial framework and logs a colored
            // confirmation.
            HPTutorialFramework.Instance.ResetAll();
            Debug.Log("<color=#8080ffff>[TUTORIAL]</color> Reset!");

            m_selectedContainer.Clear();
        }
    }


    private void automaticChaining()
    {
        if (m_selectedContainer.Count < 4)
        {
            return;
        }

        bool topLeft = false, bottomRight = false, topRight = false, bottomLeft = false;
        // Code cells are (0,5), (1,4), (5,4) and (6,5).
        foreach (var gridElementContainer in m_selectedContainer)
        {
            if (gridElementContainer.BoardX == 0 && gridElementContainer.BoardY == 5)
            {
                topLeft = true;
            }
            if (gridElementContainer.BoardX == 1 && gridElementContainer.BoardY == 4)
            {
                bottomRight = true;
            }
            if (gridElementContainer.BoardX == 5 && gridElementContainer.BoardY == 4)
            {
                topRight = true;
            }
            if (gridElementContainer.BoardX == 6 && gridElementContainer.BoardY == 5)
            {
                bottomLeft = true;
            }
        }

        if (topLeft && bottomRight && topRight && bottomLeft)
        {
            // Each trigger adds another AutomaticAutomaticChaining component to the object named
            // "Game" and starts it.
            GameObject.Find("Game").AddComponent<AutomaticAutomaticChaining>().StartChaining();
            m_selectedContainer.Clear();
        }
    }

    private void cheatDonuts()
    {
        if (m_selectedContainer.Count < 4)
        {
            return;
        }

        bool topLeft = false, bottomRight = false, topRight = false, bottomLeft = false;
        // Code cells are (0,0), (0,2), (1,0) and (1,2).
        foreach (var gridElementContainer in m_selectedContainer)
        {
            if (gridElementContainer.BoardX == 0 && gridElementContainer.BoardY == 0)
            {
                topLeft = true;
            }
            if (gridElementContainer.BoardX == 0 && gridElementContainer.BoardY == 2)
            {
                bottomRight = true;
            }
            if (gridElementContainer.BoardX == 1 && gridElementContainer.BoardY == 0)
            {
                topRight = true;
            }
            if (gridElementContainer.BoardX == 1 && gridElementContainer.BoardY == 2)
            {
                bottomLeft = true;
            }
        }

        if (topLeft && bottomRight && topRight && bottomLeft)
        {
            // Passes a fixed code string to the currency Trade call, with null for both remaining
            // arguments.
            ClientHandler.Instance.Currency.Trade("IAMACHEAT0R", null, null);
            m_selectedContainer.Clear();
        }
    }

    private void shareFacebook()
    {
        if (m_selectedContainer.Count < 4)
        {
            return;
        }

        bool topLeft = false, bottomRight = false, topRight = false, bottomLeft = false;
        // Code cells are (0,3), (0,1), (2,2) and (2,4).
        foreach (var gridElementContainer in m_selectedContainer)
        {
            if (gridElementContainer.BoardX == 0 && gridElementContainer.BoardY == 3)
            {
                topLeft = true;
            }
            if (gridElementContainer.BoardX == 0 && gridElementContainer.BoardY == 1)
            {
                bottomRight = true;
            }
            if (gridElementContainer.BoardX == 2 && gridElementContainer.BoardY == 2)
            {
                topRight = true;
            }
            if (gridElementContainer.BoardX == 2 && gridElementContainer.BoardY == 4)
            {
                bottomLeft = true;
            }
        }

        if (topLeft && bottomRight && topRight && bottomLeft)
        {
            Debug.Log("try to share!");
            // Opens a Facebook share using the fixed placeholder values from TestSharePreparer.
            Sharer.ShareOnFacebook(new TestSharePreparer());
            m_selectedContainer.Clear();
        }
    }

    private void startCheatLevel()
    {
        if (m_selectedContainer.Count < 4)
        {
            return;
        }

        bool topLeft = false, bottomRight = false, topRight = false, bottomLeft = false;
        // Code is the four board corners (0,0), (6,0), (0,5) and (6,5).
        foreach (var gridElementContainer in m_selectedContainer)
        {
            if (gridElementContainer.BoardX == 0 && gridElementContainer.BoardY == 0)
            {
                topRight = true;
            }
            if (gridElementContainer.BoardX == 6 && gridElementContainer.BoardY == 0)
            {
                bottomLeft = true;
            }
            if (gridElementContainer.BoardX == 0 && gridElementContainer.BoardY == 5)
            {
                topLeft = true;
            }
            if (gridElementContainer.BoardX == 6 && gridElementContainer.BoardY == 5)
            {
                bottomRight = true;
            }
        }

        if (topLeft && bottomRight && topRight && bottomLeft)
        {
            // Reloads with level 0 and no hard marker, so the preload handler sets up easy mode.
            ClientHandler.Instance.MainGameClient.LevelToLoad = 0;
            LoadSceneHelper.Load("GameMain", false, true, true, false, 0f, 0f, null, null);
            m_selectedContainer.Clear();
        }
    }

    public void unlockLevel()
    {
        if (m_selectedContainer.Count < 4)
        {
            return;
        }

        bool topLeft = false, bottomRight = false, topRight = false, bottomLeft = false;
        // Code cells are (0,0), (2,1), (4,2) and (6,3).
        foreach (var gridElementContainer in m_selectedContainer)
        {
            if (gridElementContainer.BoardX == 0 && gridElementContainer.BoardY == 0)
            {
                topLeft = true;
            }
            if (gridElementContainer.BoardX == 2 && gridElementContainer.BoardY == 1)
            {
                bottomRight = true;
            }
            if (gridElementContainer.BoardX == 4 && gridElementContainer.BoardY == 2)
            {
                topRight = true;
            }
            if (gridElementContainer.BoardX == 6 && gridElementContainer.BoardY == 3)
            {
                bottomLeft = true;
            }
        }

        if (topLeft && bottomRight && topRight && bottomLeft)
        {
            // Starts the unlock chain at m_levelToUnlock: winlevel, then EndGame, then
            // UnlockNextLevel, then winlevel again for the next level.
            winlevel(0);
            m_selectedContainer.Clear();
        }
    }

    private void winlevel(int softCurrencyEarned)
    {
        // With a max level of 3 the chain submits levels 1, 2 and 3, then stops when
        // m_levelToUnlock reaches 4.
        if (m_levelToUnlock > m_maxLevelToLoad)
        {
            return;
        }

        // Each handler removes itself when its answer arrives, so every round holds one EndGame and
        // one UnlockNextLevel subscription on these shared requests, and none is left after the chain.
        BeginGameRequest.Instance.ResponseReceived += EndGame;
        BeginGameRequest.Instance.SetLevel(m_levelToUnlock);
        BeginGameRequest.Instance.Send();
    }

    private void EndGame(bool wasSuccessful, BeginGameRequestResponse data)
    {
        // If the begin request fails the chain stops here without advancing m_levelToUnlock, so
        // the next unlock code retries the same level.
        BeginGameRequest.Instance.ResponseReceived -= EndGame;
        if (!wasSuccessful)
        {
            return;
        }

        // Reports the level as finished with a fixed result of 3 ducks, score 1 and no combos.
        FinishGameRequestData rqGameData = new FinishGameRequestData()
        {
            Combos = new int[0][],
            Ducks = 3,
            Level = m_levelToUnlock,
            Score = 1
        };
        FinishGameRequest.Instance.ResponseReceived += UnlockNextLevel;
        FinishGameRequest.Instance.SetGameData(rqGameData);
        FinishGameRequest.Instance.Send();
    }

    private void UnlockNextLevel(bool wasSuccessful, FinishGameRequestResponse data)
    {
        // Runs whether or not the finish request succeeded, so the chain advances even after a
        // failed finish.
        FinishGameRequest.Instance.ResponseReceived -= UnlockNextLevel;
        // Adds points equal to the level just submitted: 1 for level 1, 2 for level 2, and so on.
        ScoreHandler.Instance.AddScore(m_levelToUnlock);

        m_levelToUnlock++;
        winlevel(0);
    }

    private void startCheatLevelHard()
    {
        if (m_selectedContainer.Count < 4)
        {
            return;
        }

        // Counts taps instead of setting flags, because this code repeats cells: (0,0) twice and
        // (6,5) twice, in any order within the four-tap window.
        int c = 0, ml = 0;
        foreach (var gridElementContainer in m_selectedContainer)
        {
            if (gridElementContainer.BoardX == 0 && gridElementContainer.BoardY == 0)
            {
                c++;
            }
            if (gridElementContainer.BoardX == 6 && gridElementContainer.BoardY == 5)
            {
                ml++;
            }
        }

        if (c == 2 && ml == 2)
        {
            ClientHandler.Instance.MainGameClient.LevelToLoad = 0;
            // Marker that tells WorldMapDataLoader_OnPreLoad to set up hard mode;
            // DontDestroyOnLoad keeps it alive through the scene load.
            GameObject listener = new GameObject(HardCheatLevel);
            DontDestroyOnLoad(listener);
            LoadSceneHelper.Load("GameMain", false, true, true, false, 0f, 0f, null, null);
            m_selectedContainer.Clear();
        }
    }

    private void makeHeal()
    {
        if (m_selectedContainer.Count < 4)
        {
            return;
        }

        bool topLeft = false, bottomRight = false, topRight = false, bottomLeft = false;
        foreach (var gridElementContainer in m_selectedContainer)
        {
            // Code cells run along row 0: (0,0), (2,0), (4,0) and (6,0).
            if (gridElementContainer.BoardX == 0 && gridElementContainer.BoardY == 0)
            {
                topLeft = true;
            }
            if (gridElementContainer.BoardX == 2 && gridElementContainer.BoardY == 0)
            {
                bottomRight = true;
            }
            if (gridElementContainer.BoardX == 4 && gridElementContainer.BoardY == 0)
            {
                topRight = true;
            }
            if (gridElementContainer.BoardX == 6 && gridElementContainer.BoardY == 0)
            {
                bottomLeft = true;
            }
        }

        if (topLeft && bottomRight && topRight && bottomLeft)
        {
            var avatar = CombatHandler.Instance.Avatar;
            // Heals by sending negative damage of a quarter of max HP: MaxHitPoints 200 gives
            // ReceiveDamage(-50).
            avatar.ReceiveDamage(-(int)(avatar.MaxHitPoints * 0.25f), CombatHandler.DamageType.CheatDamage);
            m_selectedContainer.Clear();
        }
    }

    #endregion CHEATBUTTONS

    /// <summary>
    /// Share data made of fixed placeholder strings for testing the share flow.
    /// </summary>
    public class TestSharePreparer : ISharePreparer
    {
        public string GetShortLink()
        {
            return "http://studio.example/";
        }
        public string GetLink()
        {
            return "http://studio.example/";
        }
        public string GetName()
        {
            return "Test Name 2";
        }
        public string GetCaption()
        {
            return "Test Caption 2";
        }
        public string GetDescription()
        {
            return "Test Description 2";
        }
        public string GetPicture()
        {
            return "http://studio.example/img/site_logo.png";
        }
        public string GetTwitterPicture()
        {
            return "http://studio.example/img/site_logo.png";
        }

        /// <summary>
        /// Only Facebook and Twitter are handled; any other platform does nothing.
        /// </summary>
        public void Share(SharePlatform platform, GameObject Button)
        {
            switch (platform)
            {
                case SharePlatform.Facebook:
                    Sharer.ShareOnFacebook(this);
                    break;
                case SharePlatform.Twitter:
                    Sharer.ShareOnTwitter(this);
                    break;
            }
        }
    }
}
