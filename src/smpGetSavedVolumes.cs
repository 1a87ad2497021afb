using UnityEngine;

// Attempt to get any saved volume data and set it
// This script requires a Sound Manager object has that the sounds
// can be grabbed from
public class smpGetSavedVolumes : MonoBehaviour
{
    #region MEMBERS
    private bool m_bSet;
    #endregion

    #region INSPECTOR
    [SerializeField]
    private string m_saveMaster = "VolumeMaster";

    [SerializeField]
    private float m_defaultMasterVolume = 1f;

    [SerializeField]
    private string m_saveSFX = "VolumeSFX";

    [SerializeField]
    private float m_defaultSFXVolume = 1f;

    [SerializeField]
    private string m_saveMusic = "VolumeMusic";

    [SerializeField]
    private float m_defaultMusicVolume = 1f;
    #endregion

    #region MONOBEHAVIOUR
    /// <summary>
    /// Running in Awake applies the saved volumes before the Start of toggles loaded with it reads
    /// them. Defaults are used only for keys that were never saved.
    /// </summary>
    private void Awake()
    {
        if( m_bSet == false )
        {
            // Get saved volumes
            SoundManager.SetVolume( PlayerPrefs.GetFloat( m_saveMaster, m_defaultMasterVolume ) );
            SoundManager.SetVolumeSFX( PlayerPrefs.GetFloat( m_saveSFX, m_defaultSFXVolume ) );
            SoundManager.SetVolumeMusic( PlayerPrefs.GetFloat( m_saveMusic, m_defaultMusicVolume ) );

            m_bSet = true;
        }
    }
    #endregion
}
