/*
 * Builds the main game scene in code, together with the prefabs the main game later loads by path:
 * one per enemy type except Unknown, the tutorial tooltips with the finger and damage marker, and
 * one per sidekick type except Unknown and SK_test. Register hands the host factories instead of
 * objects. BuildGameMain runs as the scene "GameMain" and creates the spawn pools, then the "Game"
 * object carrying CoreGameplay and its providers, then the handlers and effects. Serialized fields
 * are filled directly, or through EngineHost.SetPrivateField for private ones. Whether the in-game
 * HUD is built into the scene depends on the client's level to load and on the repeater
 * simulator's state at build time.
 */
using System;
using System.Reflection;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// The main game scene "GameMain" as its scene file would hold it, and the prefabs the main game
/// loads by path. Art is blank: prefabs are empty objects carrying the components the code needs.
/// </summary>
public static class GameMainScenes
{
	public static void Register()
	{
		// Only the builder is handed over here; the scene's objects are created when the host
		// loads the scene by the name "GameMain".
		EngineHost.RegisterScene("GameMain", BuildGameMain);
		// Every enemy type gets a prefab under Enemies.PathFor, except Unknown.
		foreach (Enemies.Type type in Enum.GetValues(typeof(Enemies.Type)))
		{
			if (type != Enemies.Type.Unknown)
			{
				// Each factory captures its own copy of the type, so each registered path builds
				// the enemy of its own type.
				Enemies.Type t = type;
				EngineHost.RegisterPrefab(Enemies.PathFor(t), () => Enemy(t));
			}
		}
		// Tutorial tooltips, the swiping finger and the damage marker.
		foreach (string name in new[] {
			"AfterComboblock_Tooltip", "Burn_Tooltip", "BurnField_Tooltip", "Debrief_Tooltip", "Fevertime_Tooltip",
			"FevertimeStart_Tooltip", "FinishGame_Tooltip", "FirstBubble_Tooltip", "FirstComboblock_Tooltip", "FirstJoker_Tooltip",
			"FirstLongerChain_Tooltip", "FirstPlug_Tooltip", "FirstPuffer_Tooltip", "Ice_Tooltip", "Killer_Tooltip",
			"Plating_Tooltip", "ShowDamageOnAvatar_Tooltip", "ShowDamageOnEnemy_Tooltip", "Sidekick_Tooltip", "Finger",
			"Damage" })
		{
			// Names ending in "_Tooltip" go one folder deeper: "Burn_Tooltip" becomes
			// "GameMain/Tutorial/Tooltips/Burn_Tooltip", while "Finger" becomes
			// "GameMain/Tutorial/Finger".
			string path = "GameMain/Tutorial/" + (name.EndsWith("_Tooltip") ? "Tooltips/" : "") + name;
			// a tooltip's label shows its name in place of its art
			EngineHost.RegisterPrefab(path, () => { GameObject go = new GameObject(name); if (name.EndsWith("_Tooltip")) go.AddComponent<UILabel>().text = name; return go; });
		}
		// Every sidekick type gets a prefab except Unknown and SK_test.
		foreach (Sidekicks.Type type in Enum.GetValues(typeof(Sidekicks.Type)))
		{
			if (type != Sidekicks.Type.Unknown && type != Sidekicks.Type.SK_test)
			{
				// The path is computed once per type, outside the factory, and the factory reuses
				// it for the object's name.
				string path = Sidekicks.PathFor(type);
				EngineHost.RegisterPrefab(path, () =>
				{
					// The object is named after the last path segment, so a path "A/B/C" gives a
					// sidekick named "C".
					GameObject sidekick = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
					sidekick.AddComponent<tk2dSprite>();
					return sidekick;
				});
			}
		}
	}

	/// <summary>
	/// Enemies start at (0, 0.5, 0), the same point as the EnemyAnchor that the fish attack aims at
	/// in BuildGameMain.
	/// </summary>
	private static GameObject Enemy(Enemies.Type type)
	{
		GameObject enemy = new GameObject("Enemy" + type);
		enemy.transform.position = new Vector3(0f, 0.5f, 0f);
		// The enemy type's numeric value is carried over unchanged as the Gender specification, so
		// the two enums are read by the same numbers.
		enemy.AddComponent<EnemyPrefabIdentifier>().Specification = (EnemyPrefabIdentifier.Gender)(int)type;
		return enemy;
	}

	/// <summary>
	/// A prefab whose animation holds the named clips, each lasting the given seconds.
	/// </summary>
	private static GameObject Animated(string name, float length, params string[] clips)
	{
		// Each clip is a new AnimationClip with no curves and only its length set, so playing it
		// takes that many seconds and moves nothing.
		return EngineHost.CreatePrefab(() =>
		{
			GameObject go = new GameObject(name);
			Animation animation = go.AddComponent<Animation>();
			foreach (string clip in clips)
			{
				animation.AddClip(new AnimationClip { length = length }, clip);
			}
			return go;
		});
	}

	/// <summary>
	/// An empty object standing in for art that the code only instantiates or enables.
	/// </summary>
	private static GameObject Blank(string name)
	{
		return EngineHost.CreatePrefab(() => new GameObject(name));
	}

	/// <summary>
	/// A coloured block's prefab: blank art drawn by a 2D Toolkit sprite.
	/// </summary>
	private static GameObject Sprite(string name)
	{
		return EngineHost.CreatePrefab(() => new GameObject(name).AddComponent<tk2dSprite>().gameObject);
	}

	/// <summary>
	/// Parents the new object under the given one, so finds by child name, such as "Visual", reach
	/// it.
	/// </summary>
	private static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// Returns the component already on the object, if there is one, instead of adding a second
	/// one.
	/// </summary>
	private static T Add<T>(GameObject go) where T : Component
	{
		T existing = go.GetComponent<T>();
		return existing != null ? existing : go.AddComponent<T>();
	}

	/// <summary>
	/// The order matters: the pools come first, then the "Game" object with CoreGameplay and the
	/// providers it fetches from its own object, then the handlers and effects that use them.
	/// </summary>
	private static void BuildGameMain()
	{
		// Pools the main game spawns visuals and effects from.
		foreach (string pool in new[] { "Blocks", "Grids", "FX", "CombatText" })
		{
			// This creates the objects "BlocksPool", "GridsPool", "FXPool" and "CombatTextPool",
			// each carrying a SpawnPool registered under the short name.
			new GameObject(pool + "Pool").AddComponent<SpawnPool>().poolName = pool;
		}

		GameObject anchor = new GameObject("Anchor");
		GameObject spawnSource = new GameObject("BubbleSpawnSource");
		// The spawn source sits above the board at y 1.2 and is handed to the visual provider as
		// BubbleSpawnSource.
		spawnSource.transform.position = new Vector3(0f, 1.2f, 0f);

		// CoreGameplay wakes first and fetches its providers from its own object.
		GameObject game = new GameObject("Game");
		CoreGameplay core = Add<CoreGameplay>(game);
		core.Anchor = anchor;
		// The block template comes from BlockPrefab below and the grid template is an object
		// carrying only GridElement.
		core.BlockType = EngineHost.CreatePrefab(BlockPrefab);
		core.GridType = EngineHost.CreatePrefab(() =>
		{
			GameObject grid = new GameObject("GridElement");
			grid.AddComponent<GridElement>();
			return grid;
		});
		// Each board setting is a two-entry array, and both entries carry the same value.
		core.BoardHeight = new float[] { 1.3f, 1.3f };
		core.BoardY = new float[] { -0.95f, -0.95f };
		core.BlockScale = new float[] { 0.12f, 0.12f };
		core.BlockInputRadius = new float[] { 1f, 1f };
		core.BoardWidthScale = new float[] { 1f, 1f };

		// A 6-row, 7-column board whose level comes from the world map data, with no items and no
		// GUI of its own.
		DummyProvider dummy = Add<DummyProvider>(game);
		dummy.LoadLevel = "0";
		dummy.RowsOfBubbles = 6;
		dummy.ColumnsOfBubbles = 7;
		dummy.UseWorldMapData = true;
		dummy.LoadGUI = false;
		dummy.MakeBubblesNotRandom = false;
		dummy.ActiveItems = new Items.Type[0];
		dummy.QualityOfTheItems = new Items.Quality[0];

		VisualDataProvider visual = Add<VisualDataProvider>(game);
		visual.BlockRed = Sprite("BlockRed");
		visual.BlockGreen = Sprite("BlockGreen");
		visual.BlockBlue = Sprite("BlockBlue");
		visual.BlockPurple = Sprite("BlockPurple");
		visual.BlockYellow = Sprite("BlockYellow");
		// The burn block's only content is a child "Visual".
		visual.BlockBurn = EngineHost.CreatePrefab(() => { GameObject burn = new GameObject("BlockBurn"); Child(burn, "Visual"); return burn; });
		visual.BlockKiller = EngineHost.CreatePrefab(() =>
		{
			// The killer block carries three half-second clips and an inactive 2D Toolkit sprite
			// at Visual/Block.
			GameObject killer = Animated("BlockKiller", 0.5f, "KillerBlockSpreadAnimation", "KillerblockIdleAnimation", "KillerblockKillAnimation");
			GameObject overlay = Child(Child(killer, "Visual"), "Block");
			overlay.AddComponent<tk2dSprite>();
			overlay.SetActive(false);
			return killer;
		});
		visual.BlockDeathstar = Blank("BlockDeathstar");
		visual.BlockDarts = Blank("BlockDarts");
		visual.BlockCleaner = Blank("BlockCleaner");
		visual.BlockEditorRandom = Blank("BlockEditorRandom");
		visual.BlockJokerCommon = Blank("BlockJokerCommon");
		visual.BlockJokerRare = Blank("BlockJokerRare");
		visual.BlockJokerLegend = Blank("BlockJokerLegend");
		visual.GridBackground = Blank("GridBackground");
		visual.GridPlating = Blank("GridPlating");
		// The burned field's animated "Visual" object is made a child after creation, so its clips
		// play under "GridBurn".
		visual.GridBurn = EngineHost.CreatePrefab(() => { GameObject burn = new GameObject("GridBurn"); Animated("Visual", 0.5f, "PollutedCellSpreadingAnimation", "PollutedCellWavesAnimation", "PollutedCellKillAnimation").transform.parent = burn.transform; return burn; });
		visual.GridIce = Blank("GridIce");
		visual.GridCritCommon = Blank("GridCritCommon");
		visual.GridCritRare = Blank("GridCritRare");
		visual.GridCritLegend = Blank("GridCritLegend");
		visual.BubbleSpawnSource = spawnSource;
		visual.SidekickPowerupCommon = Blank("SidekickPowerupCommon");
		visual.SidekickPowerupRare = Blank("SidekickPowerupRare");
		visual.SidekickPowerupLegend = Blank("SidekickPowerupLegend");

		Add<VisualEffectDataProvider>(game).Shark = Blank("Shark");

		// The game's handlers: state and combat first, the rest after them.
		GameObject state = new GameObject("GameState");
		state.AddComponent<GameStateHandler>();
		GameObject combat = new GameObject("Combat");
		combat.AddComponent<CombatHandler>();
		combat.AddComponent<ScoreHandler>();
		combat.AddComponent<SidekicksHandler>();
		SidekickAttackEffectHandler sidekickAttack = combat.AddComponent<SidekickAttackEffectHandler>();
		// The prefab's child and its clips take their names from the handler's own Anchor and
		// animation-name fields, so they match whatever names the handler later looks up.
		sidekickAttack.SidekickAttack = EngineHost.CreatePrefab(() =>
		{
			GameObject attack = new GameObject("SidekickAttack");
			Child(attack, sidekickAttack.Anchor);
			Animation animation = attack.AddComponent<Animation>();
			foreach (string clip in new[] { sidekickAttack.MidAnimation, sidekickAttack.MidToTopAnimation, sidekickAttack.AttacksAnimation })
			{
				animation.AddClip(new AnimationClip { length = 0.5f }, clip);
			}
			return attack;
		});
		GameObject items = new GameObject("Items");
		items.AddComponent<ItemEvents>();
		items.AddComponent<ItemsHandler>();
		new GameObject("ComboBlocks").AddComponent<ComboBlockHandler>();
		GameObject pause = new GameObject("Pause");
		pause.AddComponent<MainGamePauseHandler>();
		pause.AddComponent<LazyImplementedPause>();

		GameObject effects = Child(game, "Effects");
		// At the same height as spawned enemies, (0, 0.5, 0), so the fish fly to where the enemy
		// stands.
		GameObject enemyAnchor = new GameObject("EnemyAnchor");
		enemyAnchor.transform.position = new Vector3(0f, 0.5f, 0f);
		FishBubbleAttackEffect fish = effects.AddComponent<FishBubbleAttackEffect>();
		fish.FishPrefab = Blank("Fish");
		fish.PositionDst = enemyAnchor;
		effects.AddComponent<BlockSelectWobbleHandler>();
		// The cleaner plug's single activation clip lasts 0.47 seconds.
		effects.AddComponent<CleanerBubbleEffect>().CleanerPlug = Animated("CleanerPlug", 0.47f, "PlugActivateAnimation");
		effects.AddComponent<BlockFadeoutManager>();
		effects.AddComponent<VisualSelect>().SelectEffect = Blank("SelectEffect");
		TutorialGameplayEffectHandler tutorialEffects = effects.AddComponent<TutorialGameplayEffectHandler>();
		// These are the names of the "Finger" and "Damage" prefabs registered by Register under
		// GameMain/Tutorial.
		EngineHost.SetPrivateField(tutorialEffects, "fingerPrefabName", "Finger");
		EngineHost.SetPrivateField(tutorialEffects, "damagePrefabName", "Damage");

		GameObject feedback = new GameObject("FeedbackEffects");
		feedback.AddComponent<SharkDiveEffectHandler>();
		feedback.AddComponent<DeathstarSharkEffect>();
		// The board elements' effects: ice and plating breaking, the burn block's hit on the avatar.
		IceDestroyEffectHandler iceBreak = feedback.AddComponent<IceDestroyEffectHandler>();
		// The clip name is set before the prefab is built, because the prefab's clip is named from
		// this field.
		iceBreak.KillAnimation = "IceKillAnimation";
		iceBreak.IceKillPrefab = Animated("IceKill", 0.5f, iceBreak.KillAnimation);
		feedback.AddComponent<PlatingDestoyEffectHandler>().PlatingKillPrefab = Blank("PlatingKill");
		// The burn damage effect is a plain child of the feedback object, not a prefab.
		feedback.AddComponent<BurnAvatarDamageEffect>().BurnDamageEffect = Child(feedback, "BurnDamage");
		new GameObject("Sound").AddComponent<MainGameSoundHandler>();
		GameObject startText = new GameObject("StartFadeText");
		startText.AddComponent<tk2dTextMesh>();
		// The start text stays inactive until GameStartEffectHandler activates it through
		// ToActivate.
		startText.SetActive(false);
		new GameObject("GameStart").AddComponent<GameStartEffectHandler>().ToActivate = startText;
		// ItemOffer's private shop atlas is the UIAtlas component of a prefab, not the prefab
		// object itself.
		EngineHost.SetPrivateField(new GameObject("ItemOffer").AddComponent<ItemOffer>(), "m_shopItemsAtlas", EngineHost.CreatePrefab(() => new GameObject("ShopItemsAtlas").AddComponent<UIAtlas>().gameObject).GetComponent<UIAtlas>());
		new GameObject("Cheats").AddComponent<GameMainCheatHandler>();
		new GameObject("Challenges").AddComponent<ChallengeHandler>();
		// Played from the world map, the scene holds the HUD, except where the manual simulator (key Comma) loads its own.
		bool simulatorLoadsHUD = GameRepeaterSimulator.Instance != null && (bool)typeof(GameRepeaterSimulator).GetField("m_playForYourself", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameRepeaterSimulator.Instance);
		// The HUD is built only when a client exists, its level to load is not 0 and the simulator
		// does not load its own HUD.
		if (ClientHandler.Instance != null && ClientHandler.Instance.MainGameClient.LevelToLoad != 0 && !simulatorLoadsHUD)
			MenuScenes.BuildGameUI();
	}

	/// <summary>
	/// The block prefab: the block, its events, falling, spawning and selection visuals.
	/// </summary>
	private static GameObject BlockPrefab()
	{
		GameObject block = new GameObject("Block");
		// Before the block: its OnDestroy still reaches the block's events.
		block.AddComponent<VisualBlockSelection>().GlowType = Blank("Glow");
		// Add leaves any BlockEvents or Block already on the object in place rather than adding a
		// second one.
		Add<BlockEvents>(block);
		Add<Block>(block);
		block.AddComponent<BlockFalling>();
		BlockSpawningEffect spawning = block.AddComponent<BlockSpawningEffect>();
		// A spawning block falls with gravity 0.002, and spawns are spaced 0.05 seconds apart.
		spawning.Gravity = 0.002f;
		spawning.SpawnDelay = 0.05f;
		block.AddComponent<BlockFadeoutHandler>();
		block.AddComponent<BlockSelectionFadeout>();
		return block;
	}
}
