/*
 * A MonoBehaviour singleton that adds up the level score and derives star counts and progress from
 * the level's ScoreGoal array. Start subscribes it to block-selection flushes, enemy deaths and
 * sidekick attacks, and each of these ends in AddScore. AddScore updates the total and forwards it
 * through ScoreEvents. Awake publishes the instance both statically and to LazyInstance waiters,
 * and OnDestroy clears both and drops all score event subscribers.
 */
using UnityEngine;

public class ScoreHandler : MonoBehaviour {

  public static ScriptExistenceHandler<ScoreHandler> LazyInstance = new ScriptExistenceHandler<ScoreHandler>(null);

  public static ScoreHandler Instance;

  public SoftCurrencyHandler SoftCurrencyHandler { get; private set; }

  public ScoreHandler () {
    SoftCurrencyHandler = new SoftCurrencyHandler();
  }

  ScoreEvents m_events = new ScoreEvents();

  public ScoreEvents Events { get { return m_events; } }

  int m_iScore = 0;
  public int Score { get { return m_iScore; } set { m_iScore = value; } }
  public int OldScore { get; set; }

  public int EarnedStars { get {return GetStarsFromScore(Score); } }

  public float GetStarProgress (int star) {
    return GetStarProgress(star, Score);
  }

  /// <summary>
  /// Progress inside one star's band, unclamped. With goals {100,200,300}, star 1 and score 150
  /// give (150-100)/(200-100) = 0.5. Scores outside the band give values below 0 or above 1.
  /// </summary>
  public float GetStarProgress (int star, int score) {
    int[] scoreGoal = CoreGameplay.Instance.LevelDataProvider.ScoreGoal;
    if (star >= scoreGoal.Length)
      return 0f;
    if (star < 0)
      return 1f;
    int end = scoreGoal[star];
    int start = star == 0 ? 0 : scoreGoal[star-1];
    return (1f / (end - start)) * (score - start);
  }

  /// <summary>
  /// Reaching a goal exactly does not count. With {100,200,300}, score 100 gives 0 stars, 101 gives
  /// 1 and 301 gives 3.
  /// </summary>
  public int GetStarsFromScore (int score) {
    int[] scoreGoal = CoreGameplay.Instance.LevelDataProvider.ScoreGoal;
    for (int i=0; i < scoreGoal.Length; i++) {
      if (score <= scoreGoal[i])
        return i;
    }
    return scoreGoal.Length;
  }

  void SelectionVisualFlushEvent (Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection) {
    GridElementContainer container = block.Container;
    // The return leaves the whole method, so if any element in the block's container ignores
    // damage, no score is added.
    foreach (GridElement element in container.Elements) {
      if (element.Consequence.IgnoreDamage)
        return;
    }
    float avatarScoreValue = CoreGameplay.Instance.AvatarDataProvider.ScoreValue;
    float scoreMultiplier = 1;
    if (source != null)
      scoreMultiplier = source.ScoreMultiplier;
    else {
      AvatarDataProvider data = CoreGameplay.Instance.AvatarDataProvider;
      // Without a source behaviour, the multiplier is chosen by position in the selection and
      // clamped to the last entry. With 3 entries, index 5 uses entry 2.
      scoreMultiplier = indexOfSelection >= data.BlockScoreMultiplier.Length ? data.BlockScoreMultiplier[data.BlockScoreMultiplier.Length - 1] : data.BlockScoreMultiplier[indexOfSelection];
    }
    // The result is truncated to int below. ScoreValue 10, multiplier 1.5 and BaseScore 2 give 17.
    float scoreToAdd = avatarScoreValue * scoreMultiplier + block.Behaviour.BaseScore;
    AddScore((int) scoreToAdd, block.gameObject.transform.position);
  }

  void EnemyDiedEvent (Enemy enemy, int index) {
    AddScore(enemy.ScoreValue, enemy.Prefab.transform.position);
  }

  void SideKickStartsAttackEvent (SidekickBehaviour sidekick) {
    AddScore(sidekick.SidekickScoreValue, sidekick.GetPosition());
  }

  public void AddScore (int points, Vector3 source = default(Vector3)) {
    m_iScore += points;
    Events.NotifyScoreChange(points, m_iScore, source);
  }

  private void Awake () {
    // A second instance only logs a message, then replaces the first.
    if (Instance != null)
      Debug.Log("The score handler is already instanciated.");
    Instance = this;
    LazyInstance.Notify(this);
  }

  private void Start () {
    SoftCurrencyHandler.Start();
    CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += SelectionVisualFlushEvent;
    CombatHandler.Instance.Events.EnemyDiedEvent += EnemyDiedEvent;
    SidekicksHandler.Instance.Events.SideKickStartsAttackEvent += SideKickStartsAttackEvent;
  }

  private void OnDestroy () {
    LazyInstance.Clear();
    Instance = null;
    Events.Clear();
  }
}
