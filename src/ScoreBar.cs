/*
 * Fills a progress bar with the score on every score change, scaled to the final score goal. The
 * bar's colour brightens in four steps, from dark grey at zero stars to white at three.
 */
using UnityEngine;

public class ScoreBar : MonoBehaviour {

  dfProgressBar bar;

  private void Start () {
    bar = GetComponent<dfProgressBar>();
    ScoreHandler.Instance.Events.ScoreChangeEvent += ScoreChangeEvent;
  }
  
  private void ScoreChangeEvent (int scoreChange, int score) {
    bar.MinValue = 0;
    // The last ScoreGoal entry is the full scale, e.g. 3 for the default goals {1, 2, 3}.
    bar.MaxValue = CoreGameplay.Instance.LevelDataProvider.ScoreGoal[CoreGameplay.Instance.LevelDataProvider.ScoreGoal.Length - 1];
    bar.Value = score;
    switch (ScoreHandler.Instance.EarnedStars) {
    case 0: bar.ProgressColor = new Color(0.1f, 0.1f, 0.1f); break;
    case 1: bar.ProgressColor = new Color(0.4f, 0.4f, 0.4f); break;
    case 2: bar.ProgressColor = new Color(0.7f, 0.7f, 0.7f); break;
    case 3: bar.ProgressColor = new Color(1, 1, 1); break;
    }
  }

}
