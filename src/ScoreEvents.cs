/*
 * Event hub for score changes, soft currency and star milestones. NotifyScoreChange raises the
 * source, change and parameterless events in that order. It then raises NewDuckEvent once if the
 * star count rose, even when one change passes several goals at once. Clear removes all
 * subscribers.
 */
using UnityEngine;

public class ScoreEvents {

  public delegate void ScoreSourceHandler(Vector3 source, int score);
  public delegate void ScoreChangedHandler (int scoreChange, int score);
  public delegate void EventHandler ();

  public event ScoreChangedHandler ScoreChangeEvent;
  public event ScoreSourceHandler ScoreSourceEvent;

  public event EventHandler ScoreChangedEvent;

  public event ScoreChangedHandler SoftCurrencyEarnedEvent;

  public event EventHandler NewDuckEvent;

  public void NotifyScoreChange (int scoreChange, int score, Vector3 source) {
    if (ScoreSourceEvent != null)
      ScoreSourceEvent(source, scoreChange);
    if (ScoreChangeEvent != null)
      ScoreChangeEvent(scoreChange, score);
    if (ScoreChangedEvent != null)
      ScoreChangedEvent();
    // Stars are compared before and after the change. With goals {100,200,300}, a change of 60 to
    // 150 compares 90 (0 stars) with 150 (1 star), so NewDuckEvent fires.
    int oldStars = ScoreHandler.Instance.GetStarsFromScore(score - scoreChange);
    int newStars = ScoreHandler.Instance.GetStarsFromScore(score);
    if (newStars > oldStars)
      NotifyNewDuck();
  }

  public void NotifySoftCurrencyEarned (int earned, int currently) {
    if (SoftCurrencyEarnedEvent != null)
      SoftCurrencyEarnedEvent(earned, currently);
  }

  public void NotifyNewDuck () {
    if (NewDuckEvent != null)
      NewDuckEvent();
  }

  public void Clear () {
    ScoreChangeEvent = null;
    ScoreSourceEvent = null;
    ScoreChangedEvent = null;
    SoftCurrencyEarnedEvent = null;
    NewDuckEvent = null;
  }

}
