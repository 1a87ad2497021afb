/*
 * Unity component that owns the main-game music and sound effect handlers and forwards Start,
 * Update and OnDestroy to them.
 */
using UnityEngine;

public class MainGameSoundHandler : MonoBehaviour
{
    public static MainGameSoundHandler Instance;

    public MainGameMusicHandler GameMusic { get; private set; }

    public MainGameSFXDistributorHandler SFXDistributor { get; private set; }

    private void Awake()
    {
        // A second instance only logs a message, then replaces the static Instance.
        if (Instance != null)
        {
            Debug.Log("The sound handler is already instanciated.");
        }

        Instance = this;
    }

    private void Start()
    {
        // Both handlers exist only when UseWorldMapData is true. The sound distributor starts
        // before the music.
        if (CoreGameplay.Instance.DummyProvider.UseWorldMapData)
        {
            SFXDistributor = new MainGameSFXDistributorHandler();
            SFXDistributor.Start();

            GameMusic = new MainGameMusicHandler();
            GameMusic.Start();
        }
    }

    private void Update()
    {
        // Same check as Start, because the handlers are null otherwise.
        if (CoreGameplay.Instance.DummyProvider.UseWorldMapData)
        {
            SFXDistributor.Update();
            GameMusic.Update();
        }
    }

    private void OnDestroy()
    {
        if (GameMusic != null) 
        {
            GameMusic.OnDestroy();
        }

        Instance = null;
    }
}
