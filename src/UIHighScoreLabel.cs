/*
 * On enable, shows the current level's stored score through a localized, number-formatted label,
 * or hides the label when there is no level data.
 */
using UnityEngine;

public class UIHighScoreLabel : MonoBehaviour
{
    [SerializeField]
    private UILabel label;

    [SerializeField]
    private string localizationKey = "shop/itemshop/highscore";

    /// <summary>
    /// A new CurrentLevelDataProvider is created on every read instead of being cached.
    /// </summary>
    private RsSaveGame.LevelData CurrenLevelData
    {
        get
        {
            CurrentLevelDataProvider dataProvider = new CurrentLevelDataProvider();
            return dataProvider.Data;
        }
    }

    void OnEnable()
    {
        RsSaveGame.LevelData levelData = CurrenLevelData;
        if (levelData != null)
        {
            SetLabel(levelData.Score);
        }
        else
        {
            label.gameObject.SetActive(false);
        }
    }

    void SetLabel(int score)
    {
        string formattedScore = LocText.Instance.GetFormattedNumber(score);
        // Reactivates the label, because an earlier enable may have hidden it.
        label.gameObject.SetActive(true);
        label.text = LocText.Text(localizationKey, formattedScore);
    }
}
