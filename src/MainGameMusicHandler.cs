/*
 * Runs the main-game music: a per-world soundtrack loop, a fever-time ambient loop and a
 * splash-time loop, cross-faded by two volume levels. Start builds its own GameMainSFXFramework,
 * picks the soundtrack from the level number, starts it after a 3-second coroutine on
 * MainGameSoundHandler, and subscribes to fever, splash and game-finished events. Those events
 * only move target volumes or start loops. Update eases the current volumes toward their targets
 * and writes them into the live AudioSources held in three sets, which Add prunes of stopped
 * sources.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MainGameMusicHandler
{
    /// <summary>
    /// Used as the MoveTowards rate per second. At 0.5, a full fade from 1 to 0 takes 2 seconds.
    /// </summary>
    private float m_musicVoulmeSwitchDuration = 0.5f;
    private float m_musicVolume = 1f;
    private float m_musicVolumeDst = 1f;
    private float m_splashVolume = 0f;
    private float m_splashVolumeDst = 0f;
    /// <summary>
    /// Each set holds the AudioSources returned by Play for one loop. Update sets their volume and
    /// Add drops the finished ones.
    /// </summary>
    private HashSet<AudioSource> m_normalMusic = new HashSet<AudioSource>();
    private HashSet<AudioSource> m_feverMusic = new HashSet<AudioSource>();
    private HashSet<AudioSource> m_splashMusic = new HashSet<AudioSource>();
    private List<AudioSource> m_playingAudioSourcesWhenPaused;
    
    private GameMainSFXFramework.SoundInstance m_clip;
    private GameMainSFXFramework.SoundInstance m_fever;
    private GameMainSFXFramework.SoundInstance m_splash;
    private SoundConnection m_music;

    GameMainSFXFramework m_framework;

    public void Start()
    {
        m_framework = new GameMainSFXFramework();

        string title = getTitle();

        // m_clip stays null only when the chosen soundtrack entry is null, and delayedMusic and
        // repeatMusic check for that case.
        if (title != null)
        {
            m_clip = m_framework.Create(title);
        }

        m_fever = m_framework.Create("Sounds/Music/Maingame/Fevertime_Ambient");
        m_splash = m_framework.Create("Sounds/SFX/Maingame/Splashtime_Activate");

        m_playingAudioSourcesWhenPaused = new List<AudioSource>();


        // This class is not a MonoBehaviour, so the coroutine runs on
        // MainGameSoundHandler.Instance, which must already be set.
        MainGameSoundHandler.Instance.StartCoroutine(delayedMusic());

        GameStateHandler.Instance.Events.FeverTimeStarted += OnFeverTimeStarted;
        GameStateHandler.Instance.Events.FeverTimeEnded += OnFeverTimeEnded;
        CoreGameplay.Instance.Logic.Events.OnGameFinished += OnGameFinished;
        GameStateHandler.Instance.Events.SplashTimeStarted += OnSplashTimeStarted;
    }
    #region Start
    /// <summary>
    /// Music fades out, splash fades in, and the splash loop starts at once.
    /// </summary>
    private void OnSplashTimeStarted()
    {
        m_musicVolumeDst = 0f;
        m_splashVolumeDst = 1f;

        Add(m_splashMusic, m_splash.Play(1f, 0f, repeatSplash, 0.15f, true));
    }

    /// <summary>
    /// Each repeat callback starts the same sound again with itself as the callback, which forms a
    /// loop. This loop stops once the game is finished.
    /// </summary>
    private void repeatSplash(AudioSource source)
    {
        if (CoreGameplay.Instance.Logic.Events.GameFinished)
        {
            return;
        }

        Add(m_splashMusic, m_splash.Play(1f, 0f, repeatSplash, 0.15f, true));
    }
    /// <summary>
    /// After the game ends, music settles at 0.15 and splash fades out. Update then drives the
    /// fever sources with the music volume as well.
    /// </summary>
    private void OnGameFinished(bool obj)
    {
        m_musicVolumeDst = 0.15f;
        m_splashVolumeDst = 0f;
    }
    private IEnumerator delayedMusic()
    {
        yield return new WaitForSeconds(3.0f);

        if (m_clip != null)
        {
            Add(m_normalMusic, m_clip.Play(1f, 0f, repeatMusic, 0f, true));
        }
    }

    private void repeatMusic(AudioSource source)
    {
        if (m_clip == null)
        {
            return;
        }

        Add(m_normalMusic, m_clip.Play(1f, 0f, repeatMusic, 0f, true));
    }

    /// <summary>
    /// The fever loop ends once FeverTime.Fever is false.
    /// </summary>
    private void repeatFever(AudioSource source)
    {
        if (!GameStateHandler.Instance.FeverTime.Fever)
        {
            return;
        }

        Add(m_feverMusic, m_fever.Play(1f, 0f, repeatFever, 0.15f, true));
    }

    private void OnFeverTimeEnded()
    {
        // While splash time runs, music stays at 0 so it does not come back over the splash loop.
        if (GameStateHandler.Instance.SplashTime.Running)
        {
            return;
        }

        m_musicVolumeDst = 1f;
    }

    private void OnFeverTimeStarted()
    {
        m_musicVolumeDst = 0f;
        Add(m_feverMusic, m_fever.Play(1f, 0f, repeatFever, 0.15f, true));
    }

    private string getTitle()
    {
        int level = ClientHandler.Instance.MainGameClient.LevelToLoad;
        // Twenty levels per world: levels 1 to 20 give index 0, level 21 gives 1, and level 45
        // gives floor(44 / 20) = 2. Worlds beyond the table reuse its last soundtrack.
        int worldIndex = Mathf.FloorToInt((level - 1f) / 20);

        if (worldIndex < HP.Music.Maingame.Soundtrack.Length)
        {
            return HP.Music.Maingame.Soundtrack[worldIndex];
        }
        else
        {
            return HP.Music.Maingame.Soundtrack[HP.Music.Maingame.Soundtrack.Length - 1];
        }
    }
    #endregion

    #region Update
    public void Update()
    {
        m_musicVolume = Mathf.MoveTowards(m_musicVolume, m_musicVolumeDst, Time.deltaTime * m_musicVoulmeSwitchDuration);
        m_splashVolume = Mathf.MoveTowards(m_splashVolume, m_splashVolumeDst, Time.deltaTime * m_musicVoulmeSwitchDuration);

        foreach (AudioSource source in m_normalMusic)
        {
            if (source == null)
            {
                continue;
            }

            source.volume = SoundManager.GetVolumeMusic() * m_musicVolume;
        }

        foreach (AudioSource source in m_splashMusic)
        {
            if (source == null)
            {
                continue;
            }

            source.volume = SoundManager.GetVolumeMusic() * m_splashVolume;
        }

        bool gameFinished = CoreGameplay.Instance.Logic.Events.GameFinished;

        // Fever gets whatever the louder of the other two leaves. With music and splash both at 0
        // it is 1, and as music climbs back to 1 after fever ends it falls to 0, so the two
        // cross-fade.
        float feverVolume = 1f - Mathf.Max(m_splashVolume, m_musicVolume);

        foreach (AudioSource source in m_feverMusic)
        {
            if (source == null)
            {
                continue;
            }

            source.volume = SoundManager.GetVolumeMusic() * (gameFinished ? m_musicVolume : feverVolume);
        }
    }
    #endregion

    /// <summary>
    /// Stops every live source in the normal and fever sets.
    /// </summary>
    public void OnDestroy()
    {
        foreach (AudioSource source in m_normalMusic)
        {
            if (source == null)
            {
                continue;
            }

            source.Stop();
        }

        foreach (AudioSource source in m_feverMusic)
        {
            if (source == null)
            {
                continue;
            }

            source.Stop();
        }
    }

    /// <summary>
    /// Before adding, removes entries that are destroyed or no longer playing, so the set does not
    /// fill with finished loop iterations. Removal goes through a separate list because a HashSet
    /// cannot change while it is being enumerated.
    /// </summary>
    public void Add(HashSet<AudioSource> set, AudioSource source)
    {
        List<AudioSource> toRemove = new List<AudioSource>();

        foreach (AudioSource element in set)
        {
            if (element == null || !element.isPlaying)
            {
                toRemove.Add(element);
            }
        }

        foreach (AudioSource element in toRemove)
        {
            set.Remove(element);
        }

        set.Add(source);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            foreach (AudioSource source in m_normalMusic)
            {
                if (source != null && source.isPlaying)
                {
                    this.m_playingAudioSourcesWhenPaused.Add(source);
                }
            }

            foreach (AudioSource source in m_splashMusic)
            {
                if (source != null && source.isPlaying)
                {
                    this.m_playingAudioSourcesWhenPaused.Add(source);
                }
            }

            foreach (AudioSource source in m_feverMusic)
            {
                if (source != null && source.isPlaying)
                {
                    this.m_playingAudioSourcesWhenPaused.Add(source);
                }
            }
        }
        else
        {
            foreach (AudioSource source in m_playingAudioSourcesWhenPaused)
            {
                if (source != null)
                {
                    source.Stop();
                    source.Play();
                }
            }
        }
    }
}
