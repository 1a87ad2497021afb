/*
 * Lazily sets up the game's data providers on first access to any getter except WorldMapLoader.
 * The component providers are taken from CoreGameplay's game object, and level, enemy, avatar and
 * block data come from its DummyProvider component. It then runs the world map loader and reads
 * the level file and the balancing file. Clear nulls the references and clears the world map
 * loader's events, but it leaves the initialised flag set, so the getters afterwards return null.
 */
using UnityEngine;

/**
 * This class handles all providance
 * @sa MainGameClient
 */
public class MainGameProviderHandler {
  private bool m_initalized;
  private LevelDataProvider m_levelDataProvider;
  private EnemyDataProvider m_enemyDataProvider;
  private AvatarDataProvider m_avatarDataProvider;
  private BlockDataProvider m_blockDataProvider;
  private ItemBalancing m_itemBalancing;
  private VisualDataProvider m_visualProvider;
  private VisualEffectDataProvider m_visualEffectProvider;

  private DummyProvider m_dummyProvider;

  private WorldMapDataLoader m_worldmapLoader = new WorldMapDataLoader();

  public WorldMapDataLoader WorldMapLoader { get { return m_worldmapLoader; } }
  
  public LevelDataProvider LevelDataProvider { get {init(); return m_levelDataProvider;} }
  public EnemyDataProvider EnemyDataProvider { get {init(); return m_enemyDataProvider;} }
  public AvatarDataProvider AvatarDataProvider{ get {init(); return m_avatarDataProvider;} }
  public BlockDataProvider BlockDataProvider { get {init(); return m_blockDataProvider;} }
  public ItemBalancing ItemBalancing { get{ init(); return m_itemBalancing;} }
  public VisualDataProvider VisualProvider { get{init(); return m_visualProvider;} }
  public VisualEffectDataProvider VisualEffectProvider { get{init(); return m_visualEffectProvider; } }
  public DummyProvider DummyProvider { get{init(); return m_dummyProvider;} }

  private void init () {
    if (m_initalized)
      return;
    // The flag is set before any loading, so getters used further down (such as DummyProvider)
    // return the fields directly instead of entering init again.
    m_initalized = true;
    m_dummyProvider = CoreGameplay.Instance.gameObject.GetComponent<DummyProvider>();
    m_visualProvider = CoreGameplay.Instance.gameObject.GetComponent<VisualDataProvider>();
    m_visualEffectProvider = CoreGameplay.Instance.gameObject.GetComponent<VisualEffectDataProvider>();
    m_levelDataProvider = DummyProvider.LevelData;
    m_enemyDataProvider = DummyProvider.EnemyData;
    m_avatarDataProvider = DummyProvider.AvatarData;
    m_blockDataProvider = DummyProvider.BlockData;
    m_itemBalancing = new ItemBalancing();
    // LevelToLoad is taken from DummyProvider.LoadLevel before LoadIfPossible, which may replace
    // it with the client's level index.
    m_levelDataProvider.LevelToLoad = CoreGameplay.Instance.gameObject.GetComponent<DummyProvider>().LoadLevel;
    WorldMapLoader.LoadIfPossible();
    // If the designer tool's StartAlwaysLevel is set, StartLevel 5 reads "Level5". Otherwise the
    // name is "Level" plus LevelToLoad, e.g. "Level3".
    if (GameDesignerTool.Instance != null && GameDesignerTool.Instance.StartAlwaysLevel)
      GameLevelIO.ReadLevelData("Level" + GameDesignerTool.Instance.StartLevel);
    else
      GameLevelIO.ReadLevelData("Level" + LevelDataProvider.LevelToLoad);
    GameBalancingIO.ReadBalancingData("BalanceData");
  }

  public void Clear () {
    m_dummyProvider = null;
    m_visualProvider = null;
    m_visualEffectProvider = null;
    m_levelDataProvider = null;
    m_enemyDataProvider = null;
    m_avatarDataProvider = null;
    m_blockDataProvider = null;
    m_itemBalancing = null;
    WorldMapLoader.Clear();
  }

}
