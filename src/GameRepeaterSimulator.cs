/*
 * Plays GameMain over and over at accelerated time to gather gameplay logs and statistics. Create
 * builds a single persistent object carrying the simulator, auto-chaining, log and stat
 * components. Each load of GameMain wires up the game-end handler, which records stats, prints the
 * log and loads GameMain again. Loading a scene without a "Game" object, or pressing M or Comma,
 * ends the loop.
 */
using UnityEngine;

public class GameRepeaterSimulator : MonoBehaviour
{
    private const int TimeScale = 15;
    private const int NumberOfFeverTimes = 1;

    public static GameRepeaterSimulator Instance;

    private GameplaySimulatorLog m_log;
    private bool m_started;
    private bool m_playForYourself;

    /// <summary>
    /// Returns the existing instance if one exists, so repeated calls keep the first
    /// playForYourself value.
    /// </summary>
    public static GameRepeaterSimulator Create(bool playForYourself)
    {
        if (Instance != null)
        {
            return Instance;
        }

        var go = new GameObject("Repeater-Simulator", typeof (GameRepeaterSimulator), typeof (AutomaticAutomaticChaining),
            typeof (GameplaySimulatorLog), typeof (GameMainStatCollector));
        // Persists across loads so the stats and log accumulate over every game.
        DontDestroyOnLoad(go);

        Instance = go.GetComponent<GameRepeaterSimulator>();
        Instance.m_playForYourself = playForYourself;
        return Instance;
    }

    private void Start()
    {
        // Runs the game 15 times faster; OnDestroy restores normal speed.
        Time.timeScale = TimeScale;

        StartGame();
    }

    private void OnDestroy()
    {
        Time.timeScale = 1f;

        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void StartGame()
    {
        Application.LoadLevel("GameMain");
    }

    private void OnLevelWasLoaded()
    {
        GameObject gameoptions = GameObject.Find("Game");
        // A scene without the "Game" object ends the simulation; destroying it triggers OnDestroy,
        // which resets the time scale and Instance.
        if (gameoptions == null)
        {
            Destroy(this.gameObject);
            return;
        }

        if (m_playForYourself)
        {
            Application.LoadLevelAdditive("GameUI");
        }

        // The log is started only on the first game load; later loads just begin a new game entry.
        if (!m_started)
        {
            m_log = GetComponent<GameplaySimulatorLog>();
            m_log.StartLog();
            m_started = true;
        }

        // Each simulated game gets exactly one fever time.
        GameStateHandler.Instance.FeverTime.NumberOfFeverTimesLeft = NumberOfFeverTimes;

        CoreGameplay.Instance.Logic.Events.OnGameFinished += GameEndDataReceived;
        m_log.BeginNewGame();
        gameObject.GetComponent<GameMainStatCollector>().BeginNewGame();

        CoreGameplay.Instance.SendServerData = false;

        if (!m_playForYourself)
        {
            gameObject.GetComponentInChildren<AutomaticAutomaticChaining>().StartChaining();
        }
        else
        {
            // Manual play runs at normal speed with the game UI loaded additively, and no
            // auto-chaining is started.
            Time.timeScale = 1;
        }
    }

    private void GameEndDataReceived(bool win)
    {
        GetComponent<GameMainStatCollector>().OnGameFinished(win);
        m_log.PrintLog();

        // Unsubscribes before reloading, so each game's end is handled once.
        CoreGameplay.Instance.Logic.Events.OnGameFinished -= GameEndDataReceived;

        StartGame();
    }

    private void Update()
    {
        // Pressing M or Comma stops the simulation and loads the MenuError scene.
        if (Input.GetKeyDown(KeyCode.M) || Input.GetKeyDown(KeyCode.Comma))
        {
            Destroy(gameObject);
            Application.LoadLevel("MenuError");
        }
    }
}
