/*
 * Prepares level and avatar data before a level starts, from either DummyProvider's local settings
 * or the world map client, and sends the debrief back afterwards. LoadIfPossible raises OnPreLoad
 * and then takes one of two paths, raising OnPostLoad on both. The local path keeps
 * DummyProvider's level and may load the GUI scene additively. The client path takes the client's
 * level, records that level's stored score as OldScore via the score handler, and sets up avatar
 * values, items and sidekicks. Items can be injected until SetItemsNoLongerInjectable is called.
 * The load events are static, so Clear removes their subscribers for all instances.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class WorldMapDataLoader {

  private bool m_itemInjectPossible = true;

  public void LoadIfPossible () {
    LevelDataProvider levelData = CoreGameplay.Instance.LevelDataProvider;
    DummyProvider dummyProvider = CoreGameplay.Instance.gameObject.GetComponent<DummyProvider>();

    if (OnPreLoad != null)
      OnPreLoad();

    // The local path runs when world map data is off, no ClientHandler exists, or the client's
    // level is 0. Short-circuiting keeps getLevelToLoad from running when ClientHandler.Instance
    // is null.
    if (!dummyProvider.UseWorldMapData || ClientHandler.Instance == null || getLevelToLoad() == 0) {
      levelData.LevelToLoad = dummyProvider.LoadLevel;
      if (dummyProvider.LoadGUI)
        Application.LoadLevelAdditive("GameUI");
      if (OnPostLoad != null)
        OnPostLoad();
      return;
    }
    levelData.LevelIndex = getLevelToLoad();
    levelData.LevelToLoad = levelData.LevelIndex.ToString();

    // The delegate goes to LazyInstance, which ScoreHandler's Awake notifies with the new
    // instance.
    ScoreHandler.LazyInstance.Get(delegate(ScoreHandler script) {
      script.OldScore = GameData.Instance.GetLevelData(ClientHandler.Instance.MainGameClient.LevelToLoad).Score;
    });

    SetUpAvatar();
    if (OnPostLoad != null)
      OnPostLoad();
  }

  private int getLevelToLoad () {
    return ClientHandler.Instance.MainGameClient.LevelToLoad;
  }

  private bool IsGoingToPlayGameplayTutorial {
    get {
      // The tutorial setup is only used for level 1 when the client has DontUseServer set.
      return getLevelToLoad() == 1 && ClientHandler.Instance.MainGameClient.DontUseServer;
    }
  }

  private void SetUpAvatar () {
    if (IsGoingToPlayGameplayTutorial)
      SetUpAvatarForGameplayTutorial();
    else 
      SetUpAvatarStandard();
  }

  /// Sets Up the avatar if the tutorial is active
  private void SetUpAvatarForGameplayTutorial () {
    // Items and sidekicks become empty arrays. MySidekickIndex and FriendSidekickIndex are left
    // untouched.
    AvatarDataProvider avatarData = CoreGameplay.Instance.AvatarDataProvider;
    avatarData.DamageValue = AvatarAttack.GetAttackValue();
    avatarData.ScoreValue = AvatarAttack.GetScoreValue();
    avatarData.ActiveItems = new Items.Type[0];
    avatarData.QualityOfTheItems = new Items.Quality[0];
    avatarData.SidekickAttackStrength = new int[0];
    avatarData.SidekickScoreValue = new int[0];
    avatarData.SidekickTexture = new Sidekicks.Type[0];
  }

  /// Sets Up the avatar without the gameplay tutorial
  private void SetUpAvatarStandard () {
    AvatarDataProvider avatarData = CoreGameplay.Instance.AvatarDataProvider;
    avatarData.DamageValue = AvatarAttack.GetAttackValue();
    avatarData.ScoreValue = AvatarAttack.GetScoreValue();

    LoadPowerUps();
  }

  private void LoadPowerUps () {
    loadClientItems();
    loadClientSidekicks();
  }

  public void SetItemsNoLongerInjectable () {
    m_itemInjectPossible = false;
  }

  public void InjectItem (Items.Type type, Items.Quality quality) {
    // After the lock, every injection is refused with a logged error.
    if (!m_itemInjectPossible) {
      Debug.LogError("No items can be injected, you're to late. Sorry :-(");
      return;
    }
    AvatarDataProvider avatarData = CoreGameplay.Instance.AvatarDataProvider;
    for(int i = 0; i < avatarData.ActiveItems.Length; i++) {
      // For a type already present, quality can only rise and no entry is added.
      if(avatarData.ActiveItems[i] == type) {
        if(avatarData.QualityOfTheItems[i] < quality) {
          avatarData.QualityOfTheItems[i] = quality;
        }
        return;
      }
    }
    // ActiveItems and QualityOfTheItems are parallel arrays, so the new type and quality are
    // appended at the same index in both.
    Items.Type[] types = new Items.Type[avatarData.ActiveItems.Length + 1];
    Items.Quality[] qualities = new Items.Quality[avatarData.QualityOfTheItems.Length + 1];
    for(int i = 0; i < avatarData.ActiveItems.Length; i++) {
      types[i] = avatarData.ActiveItems[i];
      qualities[i] = avatarData.QualityOfTheItems[i];
    }
    types[avatarData.ActiveItems.Length] = type;
    qualities[avatarData.ActiveItems.Length] = quality;
    avatarData.ActiveItems = types;
    avatarData.QualityOfTheItems = qualities;
  }

  private void loadClientItems () {
    AvatarDataProvider av = CoreGameplay.Instance.AvatarDataProvider;
    MainGameClient cl = ClientHandler.Instance.MainGameClient;

    List<Items.Type> types = new List<Items.Type>();
    List<Items.Quality> qualities = new List<Items.Quality>();

    foreach (MainGameClient.ItemInfo info in cl.CurrentlyActiveItems) {
      types.Add(info.Type);
      qualities.Add(info.Quality);
    }

    av.ActiveItems = types.ToArray();
    av.QualityOfTheItems = qualities.ToArray();
  }

  private void loadClientSidekicks () {
    AvatarDataProvider avatarData = CoreGameplay.Instance.AvatarDataProvider;
    MainGameClient client = ClientHandler.Instance.MainGameClient;

    List<RsSidekickShopInfo.Sidekick> sidekicks = new List<RsSidekickShopInfo.Sidekick>();

    // The own sidekick goes first if its id is a known type, otherwise a random owned one if any,
    // and the friend's comes after. Own plus friend gives indices 0 and 1, and a friend alone gets
    // 0.
    if (CouldUseSidekick(client.ActiveSidekick)) {
      avatarData.MySidekickIndex = sidekicks.Count;
      sidekicks.Add(client.ActiveSidekick);
    }else{
      RsSidekickShopInfo.Sidekick randomSk = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.GetRadomOwnedSidekick();
      if (randomSk != null) {
        avatarData.MySidekickIndex = sidekicks.Count;
        sidekicks.Add(randomSk);
      }
    }
    if (client.ActiveFriendSidekick != null && client.ActiveFriendSidekick.SidekickId != null) {
      avatarData.FriendSidekickIndex = sidekicks.Count;
      sidekicks.Add(client.ActiveFriendSidekick);
    }

    avatarData.SidekickAttackStrength = new int[sidekicks.Count];
    avatarData.SidekickScoreValue = new int[sidekicks.Count];
    avatarData.SidekickTexture = new Sidekicks.Type[sidekicks.Count];

    // Only the texture type depends on the id. Attack and score values come from the same
    // parameterless calls for every entry.
    for (int i=0; i < sidekicks.Count; i++) {
      avatarData.SidekickTexture[i] = Sidekicks.GetType(sidekicks[i].SidekickId);
      avatarData.SidekickAttackStrength[i] = Sidekicks.GetAttackValue();
      avatarData.SidekickScoreValue[i] = Sidekicks.GetScoreValue();
    }
  }
  
  private bool CouldUseSidekick (RsSidekickShopInfo.Sidekick sk) {
    return sk != null && !string.IsNullOrEmpty(sk.SidekickId) && Sidekicks.IsAKnownType(sk.SidekickId);
  }

  public delegate void PreLoadHandler ();

  public static event PreLoadHandler OnPreLoad;
  public static event System.Action OnPostLoad;

  public void WriteIfPossible (MainGameDebriefData debrief) {
    DummyProvider dummyProvider = CoreGameplay.Instance.gameObject.GetComponent<DummyProvider>();
    // Nothing is sent unless world map data is on. The savegame load starts right after the send
    // call, not from DebriefCallback.
    if (!dummyProvider.UseWorldMapData)
      return;
    ClientHandler.Instance.MainGameClient.SendDebriefData(debrief, DebriefCallback);
    ClientHandler.Instance.LoadSavegame();
  }

  private void DebriefCallback (int softcurrencyEarned) {
    // The soft currency amount reported by the client call is forwarded to the gameplay events.
    CoreGameplay.Instance.Logic.Events.NotifySoftCurrencyEarned(softcurrencyEarned);
  }

  public void Clear () {
    OnPreLoad = null;
    OnPostLoad = null;
  }
}
