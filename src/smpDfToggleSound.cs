using System;
using UnityEngine;

// Defines a dungeon and games rapidfire controlled Toggle Button to Toggle sound volume
// Can be attached to both Buttons and Toggles ( depending on what we're using at that time )
public class smpDfToggleSound : MonoBehaviour
{
    #region STATIC
    public enum VolumeType
    {
        Master,
        Soundeffects,
        Music,
    }
    #endregion

    #region EVENTS
    public event Action SoundValueChanged;
    #endregion

    #region INSPECTOR
    [SerializeField]
    private dfButton m_toggleControl;

    [SerializeField]
    private dfLabel m_textLabelOptional;

    [SerializeField]
    private VolumeType m_type = VolumeType.Master;

    [SerializeField]
    private bool m_bUpdateText = false;

    [SerializeField]
    private string m_textOn = "On";

    [SerializeField]
    private string m_textOff = "Off";

    [SerializeField]
    private string m_saveString = "VolumeMaster";
    #endregion

    #region PROPERTIES
    /// <summary>
    /// On means the chosen volume is above zero. Switching on keeps the current level if it is
    /// above zero, otherwise it uses full volume; switching off sets zero. For example, 0.6 turned
    /// off becomes 0 and turned back on becomes 1, because the earlier level is not kept.
    /// </summary>
    public bool SoundOn
    {
        set
        {
            bool bSoundOn = value;
            float currVolume = 1f;

            // Depending on the volume type adjust the global or specific class volume
            switch( m_type )
            {
                case VolumeType.Master:
                    {
                        currVolume = SoundManager.GetVolume();
                        currVolume = currVolume > 0f ? currVolume : 1f;
                        SoundManager.SetVolume( bSoundOn ? currVolume : 0f ); 
                    }
                    break;

                case VolumeType.Soundeffects:
                    {
                        currVolume = SoundManager.GetVolumeSFX();
                        currVolume = currVolume > 0f ? currVolume : 1f;
                        SoundManager.SetVolumeSFX( bSoundOn ? currVolume : 0f ); 
                    }
                    break;

                case VolumeType.Music:
                    {
                        currVolume = SoundManager.GetVolumeMusic();
                        currVolume = currVolume > 0f ? currVolume : 1f;
                        SoundManager.SetVolumeMusic( bSoundOn ? currVolume : 0f ); 
                    }
                    break;
            }

            // Utilize prefs for storing the value. Turn to an integer.
            PlayerPrefs.SetFloat( m_saveString, bSoundOn ? 1 : 0 );

            // The saved value is 1 or 0, not the level, so a loader reading this key as a volume
            // restores full or no sound. Listeners run after the volume and the saved flag are
            // set, and before the text changes.
            if( SoundValueChanged != null )
            {
                SoundValueChanged();
            }
            UpdateControlText( bSoundOn );
        }
        get
        {
            // Return whether we are on or off based on that type and the 
            // associated global sound volume
            bool bOn = false;
            switch( m_type )
            {
                case VolumeType.Master:
                    bOn = SoundManager.GetVolume() > 0f;
                    break;

                case VolumeType.Soundeffects:
                    bOn = SoundManager.GetVolumeSFX() > 0f;
                    break;

                case VolumeType.Music:
                    bOn = SoundManager.GetVolumeMusic() > 0f;
                    break;
            }

            return bOn;
        }
    }
    #endregion

    #region MONOBEHAVIOUR
    private void Start()
    {
        UpdateControlText( SoundOn );
        
        // Start throws if m_toggleControl is not assigned.
        m_toggleControl.Click += OnClick;
    }

    private void OnDestroy()
    {
        // This check covers a control destroyed before this component.
        if( m_toggleControl != null )
        {
            m_toggleControl.Click -= OnClick;
        }
    }
    #endregion

    #region EVENT_HANDLING
    // When the control is clicked, toggle the sound if we exist... ( if we dont exist there is nothing to toggle )
    private void OnClick( dfControl control, dfMouseEventArgs args )
    {
        SoundOn = !SoundOn;
    }
    #endregion

    #region UTILITY
    /// <summary>
    /// Does nothing unless m_bUpdateText is set. When a label is assigned it gets the text instead
    /// of the button.
    /// </summary>
    private void UpdateControlText( bool soundOn )
    {
        if( m_bUpdateText == false )
        {
            return;
        }

        string buttonText = soundOn ? m_textOn : m_textOff;

        if( m_textLabelOptional != null )
        {
            m_textLabelOptional.Text = buttonText;
        }
        else if( m_toggleControl != null )
        {
            m_toggleControl.Text = buttonText;
        }
    }
    #endregion
}
