// Stands in for Sound Manager Pro (Antitrust): the SoundManager singleton with its static API (clips by name and by
// group, PlaySFX on a pooled AudioSource, master/SFX/music volumes), SongCallBack, SoundDuckingSetting, SoundConnection.
// A float.MaxValue volume or pitch means "the default". The project adds PlaySFXFromResources as an extension in src.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public delegate void SongCallBack();

public enum SoundDuckingSetting
{
	DoNotDuck,
}

// A level's music setup in Sound Manager Pro; the game only declares one.
public class SoundConnection
{
}

public class SoundManager : MonoBehaviour
{
	private static SoundManager s_instance;

	private readonly Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();
	private readonly Dictionary<string, List<AudioClip>> m_groups = new Dictionary<string, List<AudioClip>>();
	private readonly List<AudioSource> m_sfxSources = new List<AudioSource>();
	private float m_volume = 1f;
	private float m_volumeSFX = 1f;
	private float m_volumeMusic = 1f;

	// The one SoundManager; made (and kept across scene loads) on first use.
	public static SoundManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<SoundManager>();
				if (s_instance == null)
				{
					GameObject go = new GameObject("SoundManager");
					DontDestroyOnLoad(go);
					s_instance = go.AddComponent<SoundManager>();
				}
			}
			return s_instance;
		}
	}

	// Stores a clip under its name, and in the group when one is named.
	public static void SaveSFX(AudioClip clip, string grpName = "")
	{
		if (clip == null) return;
		Instance.m_clips[clip.name] = clip;
		if (string.IsNullOrEmpty(grpName)) return;
		List<AudioClip> group;
		if (!Instance.m_groups.TryGetValue(grpName, out group)) Instance.m_groups[grpName] = group = new List<AudioClip>();
		group.Add(clip);
	}

	// A stored clip of that name, else one from Resources.
	public static AudioClip Load(string clipname)
	{
		AudioClip clip;
		if (Instance.m_clips.TryGetValue(clipname, out clip)) return clip;
		clip = Resources.Load(clipname) as AudioClip;
		if (clip == null) Debug.LogWarning("SoundManager: no clip named " + clipname);
		return clip;
	}

	// A random clip of the group.
	public static AudioClip LoadFromGroup(string groupName)
	{
		List<AudioClip> group;
		if (!Instance.m_groups.TryGetValue(groupName, out group) || group.Count == 0)
		{
			Debug.LogWarning("SoundManager: no SFX group named " + groupName);
			return null;
		}
		return group[Random.Range(0, group.Count)];
	}

	public static AudioSource PlaySFX(AudioClip clip, bool looping = false, float delay = 0f, float volume = float.MaxValue, float pitch = float.MaxValue, Vector3 location = default(Vector3), SongCallBack runOnEndFunction = null, SoundDuckingSetting duckingSetting = SoundDuckingSetting.DoNotDuck, float duckVolume = 0f, float duckPitch = 1f)
	{
		if (clip == null) return null;
		SoundManager sm = Instance;
		AudioSource source = sm.m_sfxSources.Find(s => s != null && !s.isPlaying);
		if (source == null)
		{
			source = sm.gameObject.AddComponent<AudioSource>();
			sm.m_sfxSources.Add(source);
		}
		source.clip = clip;
		source.loop = looping;
		source.volume = ((volume == float.MaxValue) ? 1f : volume) * sm.m_volumeSFX * sm.m_volume;
		source.pitch = (pitch == float.MaxValue) ? 1f : pitch;
		source.Play();
		if (runOnEndFunction != null) sm.StartCoroutine(RunOnEnd(clip.length + delay, runOnEndFunction));
		return source;
	}

	private static IEnumerator RunOnEnd(float seconds, SongCallBack callback)
	{
		yield return new WaitForSeconds(seconds);
		callback();
	}

	public static float GetVolume() { return Instance.m_volume; }

	public static void SetVolume(float setVolume) { Instance.m_volume = Mathf.Clamp01(setVolume); }

	public static float GetVolumeSFX() { return Instance.m_volumeSFX; }

	public static void SetVolumeSFX(float setVolume) { Instance.m_volumeSFX = Mathf.Clamp01(setVolume); }

	public static float GetVolumeMusic() { return Instance.m_volumeMusic; }

	public static void SetVolumeMusic(float setVolume) { Instance.m_volumeMusic = Mathf.Clamp01(setVolume); }
}
