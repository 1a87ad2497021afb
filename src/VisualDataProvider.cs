using UnityEngine;

/**
 * This class is used for configuration of all things visual.
 * While making it easier for the graphical designers of the game to replace bigger chunks of textures
 * it is still possible to tweak this class and alter it.
 */
public class VisualDataProvider : MonoBehaviour {

  // BLOCKS //
  public GameObject BlockRed;
  public GameObject BlockGreen;
  public GameObject BlockBlue;
  public GameObject BlockPurple;
  public GameObject BlockYellow;
  public GameObject BlockBurn;
  public GameObject BlockKiller;
  public GameObject BlockDeathstar;
  public GameObject BlockDarts;
  public GameObject BlockCleaner;
  public GameObject BlockEditorRandom;
  public GameObject BlockJokerCommon;
  public GameObject BlockJokerRare;
  public GameObject BlockJokerLegend;

  // GRIDS //
  public GameObject GridBackground;
  public GameObject GridPlating;
  public GameObject GridBurn;
  public GameObject GridIce;
  public GameObject GridCritCommon;
  public GameObject GridCritRare;
  public GameObject GridCritLegend;

  public GameObject BubbleSpawnSource;

  // SIDEKICK POWERUPS (animation)
  public GameObject SidekickPowerupCommon;
  public GameObject SidekickPowerupRare;
  public GameObject SidekickPowerupLegend;

  /// <summary>
  /// Clears every prefab reference when the component is destroyed, so a provider that outlives its
  /// scene keeps no destroyed objects alive through these fields.
  /// </summary>
  private void OnDestroy () {
    BlockRed = null;
    BlockGreen = null;
    BlockBlue = null;
    BlockPurple = null;
    BlockYellow = null;
    BlockBurn = null;
    BlockKiller = null;
    BlockDeathstar = null;
    BlockDarts = null;
    BlockCleaner = null;
    BlockEditorRandom = null;
    BlockJokerCommon = null;
    BlockJokerRare = null;
    BlockJokerLegend = null;
    GridBackground = null;
    GridPlating = null;
    GridBurn = null;
    GridIce = null;
    GridCritCommon = null;
    GridCritRare = null;
    GridCritLegend = null;
    BubbleSpawnSource = null;
    SidekickPowerupCommon = null;
    SidekickPowerupRare = null;
    SidekickPowerupLegend = null;
  }
}
