/*
 * Loads audio clips by resource path into SoundInstance objects, which pick a clip at random or in
 * rotation and play it through SoundManager, optionally blocked by a lock or a cooldown. A delayed
 * play is queued on the owning framework, in time order. The framework's Update plays queued
 * entries once their time has passed, so delayed sounds only play while its owner keeps calling
 * Update.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GameMainSFXFramework {
  
  public class SoundInstance {
    
    private AudioClip[] m_clip;
    public GameMainSFXFramework Framework { get; set; }
    bool m_locked;
    public bool LockAtPlay { get; set; }
    public bool PlayRandom { get; set; }
    public float LockedTimeAfterPlay { get; set; }
    
    float m_timePlayed;
    
    int m_next;
    
    public SoundInstance (params AudioClip[] clip) {
      m_clip = clip;
      PlayRandom = true;
    }
    
    public AudioSource Play (float pitch = 1f, float delay = 0, Action<AudioSource> played = null, float callbackBeforeEnd = 0f, bool isMusic = false) {
      // A delayed call only queues this instance and returns null. Update later calls Play() with
      // default arguments, so pitch, callback and callbackBeforeEnd are not carried over.
      if (delay != 0) {
        Framework.PlayDelayed(Time.time + delay, this);
        return null;
      }
      if (m_locked)
        return null;
      // Cooldown check. With LockedTimeAfterPlay 0.5 and the last play at 10.0, every call before
      // 10.5 returns null. m_timePlayed starts at 0, so plays before LockedTimeAfterPlay seconds
      // of game time are blocked too.
      if (m_timePlayed + LockedTimeAfterPlay > Time.time)
        return null;
      if (PlayRandom) {
        m_next = UnityEngine.Random.Range(0, m_clip.Length);
      }else{
        // m_next starts at 0, so with 3 clips sequential plays go 1, 2, 0, 1 and so on.
        m_next = (m_next + 1) % m_clip.Length;
      }
      AudioSource source = SoundManager.PlaySFX(m_clip[m_next]);
      if (source != null)
        source.pitch = pitch;
      if (played != null)
        CoreGameplay.Instance.StartCoroutine(useCallback(m_clip[m_next], played, callbackBeforeEnd, source));
      m_timePlayed = Time.time;
      // Once locked, every Play returns null until ReleasePlay is called.
      if (LockAtPlay)
        LockPlay();
      return source;
    }
    
    private IEnumerator useCallback (AudioClip clip, Action<AudioSource> callback, float beforeEnd, AudioSource source) {
      yield return new WaitForSeconds(clip.length - beforeEnd);
      callback(source);
    }
    
    public void ReleasePlay () {
      m_locked = false;
    }

    private void LockPlay () {
      m_locked = true;
    }
  }
  
  public class PlayQueueEntry {
    public float TimeToPlay { get; set; }
    public SoundInstance ToPlay { get; set; }
  }
  
  public List<PlayQueueEntry> m_plays = new List<PlayQueueEntry>();
  
  public SoundInstance Create (params string[] soundfile) {
    AudioClip[] clips = new AudioClip[soundfile.Length];
    for (int i=0; i < soundfile.Length; i++) {
      clips[i] = Resources.Load<AudioClip>(soundfile[i]);
    }
    return new SoundInstance(clips) { Framework = this };
  }
  
  public void PlayDelayed (float timeToPlay, SoundInstance sound) {
    PlayQueueEntry entry = new PlayQueueEntry();
    entry.TimeToPlay = timeToPlay;
    entry.ToPlay = sound;
    m_plays.Add(entry);
    // The difference is scaled to milliseconds and truncated to int, so entries less than 1 ms
    // apart compare as equal.
    m_plays.Sort((PlayQueueEntry a, PlayQueueEntry b) => {return (int) ((a.TimeToPlay - b.TimeToPlay) * 1000);});
  }
  
  public void Update () {
    if (m_plays.Count == 0)
      return;
    // Relies on the sort in PlayDelayed: it pops from the front until it meets the first entry
    // still in the future.
    while (m_plays.Count > 0 && m_plays[0].TimeToPlay <= Time.time) {
      PlayQueueEntry entry = m_plays[0];
      entry.ToPlay.Play();
      m_plays.RemoveAt(0);
    }
  }
}
