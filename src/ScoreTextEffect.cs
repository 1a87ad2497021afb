/*
 * Shows each non-zero score gain as floating text where the score came from.
 */
using UnityEngine;

public class ScoreTextEffect : tk2dCombatTextEffect {

  public override void Start () {
    base.Start();
    ScoreHandler.Instance.Events.ScoreSourceEvent += ScoreSourceEvent;
  }

  private void ScoreSourceEvent (Vector3 source, int score) {
    if (score == 0)
      return;
    PushTextEffect(score+"", source);
  }
}
