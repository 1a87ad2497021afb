/*
 * Currency snapshot from the server with both currencies, play energy and experience. Offline,
 * CurrentSoftCurrency adds the locally accumulated tempSoftCurrencyChanges to GameData's soft
 * currency.
 */
using Priberen.MobileFramework;
using UnityEngine;


[System.Serializable]
public class ResponseCurrencyData : PMFNetResponseData
{
    public int HardCurrency;
    public int SoftCurrency;
    public int tempSoftCurrencyChanges;
    public PlayEnergyInfo PlayEnergyData = new PlayEnergyInfo();
    public ExperienceInfo ExperienceData = new ExperienceInfo();

    public int CurrentSoftCurrency { get { return OnlineRequestSwitch.UseOnlineRequest ? SoftCurrency : GameData.Instance.SoftCurrency + tempSoftCurrencyChanges; } }

    /// <summary>
    /// Returns true for a null argument or for any difference in hard currency, soft currency, play
    /// energy or recharge time, and false in every other case. Experience differences never make it
    /// return true, and because the raw SoftCurrency field is compared, tempSoftCurrencyChanges
    /// does not count.
    /// </summary>
    public bool IsChanged(ResponseCurrencyData other)
    {
        if (other == null)
        {
            return true;
        }
        if (HardCurrency != other.HardCurrency)
        {
            return true;
        }
        if (SoftCurrency != other.SoftCurrency)
        {
            return true;
        }

        if (PlayEnergyData.PlayEnergy != other.PlayEnergyData.PlayEnergy)
        {
            return true;
        }
        if (PlayEnergyData.TimeUntilRecharge != other.PlayEnergyData.TimeUntilRecharge)
        {
            return true;
        }

        // If either side lacks experience data, the following comparisons are skipped.
        if (ExperienceData == null || other.ExperienceData == null)
        {
            Debug.Log("<color=red>Warning: </color>Experience wasn't send from the server!");
        }
        else
        {
            if (ExperienceData.Experience != other.ExperienceData.Experience)
            {
                return false;
            }
            if (ExperienceData.Level != other.ExperienceData.Level)
            {
                return false;
            }
            if (ExperienceData.ExperienceToNextLevel != other.ExperienceData.ExperienceToNextLevel)
            {
                return false;
            }
        }

        return false;
    }
}
