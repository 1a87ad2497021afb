using UnityEngine;

/// <summary>
/// The game's own addition to Sound Manager Pro: plays a sound effect whose clip is loaded from
/// Resources by path.
/// </summary>
public static class SoundManagerExtensions
{
	public static AudioSource PlaySFXFromResources(this SoundManager soundManager, string path, bool loop = false)
	{
		AudioClip clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
		if (clip == null)
		{
			Debug.LogWarning("[Sound] no clip at Resources/" + path);
			return null;
		}
		return SoundManager.PlaySFX(clip, loop, 0, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0, 1);
	}
}
