using UnityEngine;

public class LevelDataProvider {

  public int LevelIndex { get; set; }
  public string LevelToLoad { get; set; }
  public string[] BlockNames { get; set; }
  /// <summary>The level's designed cells, top row first: a colour's initial, '.' for a random cell, or an element's marker on a random block ('i' ice, 'p' plating, 'b' burn block, 'k' killer block); null when all are random.</summary>
  public string[] Board { get; set; }
  public int[] ScoreGoal { get; set; }
  public int Rows { get; set; }
  public int Columns { get; set; }
  public float BlockSelectionDestroy { get; set; }
  public bool TabAgainAfterLock { get; set; }
  public int SoftCurrencyAtWin { get; set; }
  public int SoftCurrencyAtLoss { get; set; }

  /// <summary>
  /// Fallback values used when no world map or test data overrides them; ScoreGoal must hold at
  /// least one entry, ordered ascending, because star lookups read its last element as the top
  /// goal.
  /// </summary>
  public LevelDataProvider () {
    LevelIndex = 1;
    LevelToLoad = "1";
    BlockNames = new string[] { "Red" };
    ScoreGoal = new int[] { 1, 2, 3 };
    Rows = 6;
    Columns = 7;
    BlockSelectionDestroy = 0.1f;
    TabAgainAfterLock = true;
  }
}
