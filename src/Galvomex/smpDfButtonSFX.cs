/*
 * Plays sound effects in answer to control events raised through the inherited ButtonEvent. At
 * Start the two inspector arrays become dictionaries keyed by trigger event. One dictionary names
 * a clip directly. The other names a group, and a clip is loaded from that group. Each event is
 * looked up in both dictionaries, so one event can play a clip and a group clip together. Each
 * entry's Delay decides whether it plays at once or through a coroutine that waits first. The
 * debug flag keeps the arrays after Start and logs every play.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace Galvomex
{
    public class smpDfButtonSFX :
        dfControlEventWrapper
    {
        #region Serializeable
        [SerializeField]
        private bool m_bDebug;

        [SerializeField]
        private ButtonSFXMap[] m_arrButtonSFXMap;

        [SerializeField]
        private ButtonSFXMap[] m_arrButtonRandomGroupSFXMap;
        #endregion Serializeable

        #region Non-Serializeable
        // Compose map for efficient lookup.
        private Dictionary<EDFControlEvent, ButtonSFXMap> m_dictButtonSFXMap;
        private Dictionary<EDFControlEvent, ButtonSFXMap> m_dictButtonRandomGroupSFXMap;
        #endregion Non-Serializeable

        [Serializable]
        public class ButtonSFXMap
        {
            public EDFControlEvent Trigger;

            [duSFXSelectAttribute]
            public string SFX;

            public float Delay;
        }

        #region Start
        // Use this for initialization.
        private void Start()
        {
            // ToDictionary throws if the array is null or if two entries share a Trigger, so each
            // event may appear at most once per array.
            m_dictButtonSFXMap = m_arrButtonSFXMap.ToDictionary(bsm => bsm.Trigger, bsm => bsm);
            m_dictButtonRandomGroupSFXMap = m_arrButtonRandomGroupSFXMap.ToDictionary(bsm => bsm.Trigger, bsm => bsm);

            if (!m_bDebug)
            {
                // The dictionaries hold references to the same entry objects, so clearing the
                // arrays leaves lookups working.
                m_arrButtonSFXMap = null;
                m_arrButtonRandomGroupSFXMap = null;
            }

            // Removing before adding keeps exactly one subscription to onButtonEvent even if Start
            // is invoked again on this instance.
            ButtonEvent -= onButtonEvent;
            ButtonEvent += onButtonEvent;
        }
        #endregion Start

        #region OnButtonEvent
        private void onButtonEvent(EDFControlEvent evt)
        {
            ButtonSFXMap sfxMap;
            if (m_dictButtonSFXMap.TryGetValue(evt, out sfxMap))
            {
                // A Delay of zero or less plays at once; a Delay of 0.5 waits half a second inside
                // the coroutine before playing.
                if (sfxMap.Delay > 0f)
                {
                    StartCoroutine(playSFX(sfxMap.SFX, sfxMap.Delay));
                }
                else
                {
                    // This one-argument call runs the void overload; the two-argument overload is
                    // an iterator and does nothing unless handed to StartCoroutine.
                    playSFX(sfxMap.SFX);
                }
            }

            if (m_dictButtonRandomGroupSFXMap.TryGetValue(evt, out sfxMap))
            {
                if (sfxMap.Delay > 0f)
                {
                    StartCoroutine(playGroupSFX(sfxMap.SFX, sfxMap.Delay));
                }
                else
                {
                    playGroupSFX(sfxMap.SFX);
                }
            }
        }
        #endregion OnButtonEvent

        #region PlaySFX
        private void playSFX(string sfxName)
        {
            if (m_bDebug)
            {
                this.Log("Playing sfx " + sfxName);
            }

            AudioClip clip = SoundManager.Load(sfxName);

            SoundManager.PlaySFX(
                clip        // Clip
                , false     // Loop
                , 0         // DelayTime
                , float.MaxValue     // PitchMin
                , float.MaxValue     // PitchMax
                , default(Vector3)      // Position in world space
                , null      // SongCallBack
                , SoundDuckingSetting.DoNotDuck     // Sound ducking
                , 0f        // Distorion
                , 1f        // Priority
                );
        }

        // Coroutine variation.
        private IEnumerator playSFX(string sfxName, float delay)
        {
            // WaitForSeconds counts scaled game time, so lowering Time.timeScale stretches the
            // delay.
            yield return new WaitForSeconds(delay);
            playSFX(sfxName);
        }
        #endregion PlaySFX

        #region PlayGroupSFX
        private void playGroupSFX(string groupName)
        {
            if (m_bDebug)
            {
                this.Log("Playing group sfx " + groupName);
            }

            AudioClip clip = SoundManager.LoadFromGroup(groupName);

            SoundManager.PlaySFX(
                clip                                // Clip
                , false                             // Loop
                , 0                                 // DelayTime
                , float.MaxValue                    // PitchMin
                , float.MaxValue                    // PitchMax
                , default(Vector3)                  // Position in world space
                , null                              // SongCallBack
                , SoundDuckingSetting.DoNotDuck     // Sound ducking
                , 0f                                // Distorion
                , 1f                                // Priority
                );
        }

        // Coroutine variation.
        private IEnumerator playGroupSFX(string groupName, float delay)
        {
            yield return new WaitForSeconds(delay);
            playGroupSFX(groupName);
        }
        #endregion PlayGroupSFX
    }
}
