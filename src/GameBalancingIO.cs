/*
 * Defines the shape of a balancing JSON file and loads it from the synced client data directory.
 * ReadRawBalanceData only parses the file into a BalanceData tree, while ReadBalancingData parses
 * it and then copies the values it reads into the block, item, avatar, level and enemy providers
 * on CoreGameplay.Instance. Both parse with strict member handling, so a JSON key with no matching
 * field aborts the load with an exception. The nested classes mirror the JSON nesting, and most
 * item types follow a General plus Common, Rare and Legend layout.
 */
using UnityEngine;
using Newtonsoft.Json;
using static Behaviours;

public class GameBalancingIO
{
	/// <summary>
	/// Settings for the three combo blocks; ReadBalancingData places them at indexes 0, 1 and 2 of
	/// the BlockDataProvider arrays in the order Deathstar, Darts, Cleaner.
	/// </summary>
	public class ComboBlockData
	{
		/// <summary>
		/// Json.NET matches JSON keys to these field names, so the spelling of
		/// SpawnAfterComoboNumber is also the spelling the file must use.
		/// </summary>
		public class ComboBlock
		{
			public int SpawnAfterComoboNumber;
			public float DamageMultiplier;
			public float ScoreMultiplier;
			public int BaseScore;
		}
		
		public ComboBlock Deathstar = new ComboBlock();
		public ComboBlock Darts = new ComboBlock();
		public ComboBlock Cleaner = new ComboBlock();
	}
	
	/// <summary>
	/// Each item's Common, Rare and Legend entries are copied into separate quality-suffixed fields
	/// of ItemBalancing.
	/// </summary>
	public class ItemsData
	{
		public class StartItemsQualityData
		{
			/// <summary>
			/// The default of three ones applies only when the JSON omits Distribution.
			/// </summary>
			public int[] Distribution = new int[] { 1, 1, 1 };
		}
		
		public class StartItemsData
		{
			/// <summary>
			/// None of the General members typed as object are read by ReadBalancingData; only
			/// ColorKiller and Dodge have General values that are used.
			/// </summary>
			public object General = new Object();
			public StartItemsQualityData Common = new StartItemsQualityData();
			public StartItemsQualityData Rare = new StartItemsQualityData();
			public StartItemsQualityData Legend = new StartItemsQualityData();
		}
		
		public class JokerQualityData
		{
			public int Uses;
		}
		
		public class JokerData
		{
			public object General = new Object();
			public JokerQualityData Common = new JokerQualityData();
			public JokerQualityData Rare = new JokerQualityData();
			public JokerQualityData Legend = new JokerQualityData();
		}
		
		public class ColorKillerGeneralData
		{
			/// <summary>
			/// Shared by all qualities and copied to ColorKillerMissleFlightTime and
			/// ColorKillerLaunchInterval.
			/// </summary>
			public float MissleFlightTime;
			public float LaunchInterval;
		}
		
		public class ColorKillerQualityData
		{
			public float DamageMultiplier;
			public int Munition;
		}
		
		public class ColerKillerData
		{
			public ColorKillerGeneralData General = new ColorKillerGeneralData();
			public ColorKillerQualityData Common = new ColorKillerQualityData();
			public ColorKillerQualityData Rare = new ColorKillerQualityData();
			public ColorKillerQualityData Legend = new ColorKillerQualityData();
		}
		
		public class MoreGreenQualityData
		{
			public float SpawnRate;
		}
		
		public class MoreGreenData
		{
			public Object General = new Object();
			public MoreGreenQualityData Common = new MoreGreenQualityData();
			public MoreGreenQualityData Rare = new MoreGreenQualityData();
			public MoreGreenQualityData Legend = new MoreGreenQualityData();
		}
		
		public class SidekickPowerUpQualityData
		{
			public float PowerMultiplier;
		}
		
		public class SidekickPowerupData
		{
			public Object General = new Object();
			/// <summary>
			/// These three have no initializer, so they stay null unless the JSON supplies them,
			/// and ReadBalancingData then throws a NullReferenceException when it reads
			/// PowerMultiplier.
			/// </summary>
			public SidekickPowerUpQualityData Common;
			public SidekickPowerUpQualityData Rare;
			public SidekickPowerUpQualityData Legend;
		}
		
		public class SidekickRespawnQuality
		{
			public int Respawn;
			public int BubbleDestroy;
		}
		
		public class SidekickRespawnData
		{
			public Object General = new Object();
			/// <summary>
			/// Like the power-up qualities, all three must appear in the JSON or the copy in
			/// ReadBalancingData throws.
			/// </summary>
			public SidekickRespawnQuality Common;
			public SidekickRespawnQuality Rare;
			public SidekickRespawnQuality Legend;
		}
		
		public class DodgeGeneralData
		{
			public float DodgeChance;
		}
		
		public class DodgeQualityData
		{
			public int Dodges;
		}
		
		public class DodgeData
		{
			/// <summary>
			/// No member of DodgeData is initialized; General, Common, Rare and Legend must all
			/// appear in the JSON for ReadBalancingData to succeed.
			/// </summary>
			public DodgeGeneralData General;
			public DodgeQualityData Common;
			public DodgeQualityData Rare;
			public DodgeQualityData Legend;
		}
		
		public class CriticalDamageQualityData
		{
			public float Multiplier;
		}
		
		public class CriticalDamageData
		{
			public Object General;
			/// <summary>
			/// Common, Rare and Legend must be present in the JSON; General is never read.
			/// </summary>
			public CriticalDamageQualityData Common;
			public CriticalDamageQualityData Rare;
			public CriticalDamageQualityData Legend;
		}
		
		public class MoreMovesData
		{
			/// <summary>
			/// Defaults of 3 seconds and 3 moves hold when the JSON omits these keys.
			/// </summary>
			public float ExtraTimeAfterPopup = 3.0f;
			public int NumberOfExtraMoves = 3;
		}
		
		public StartItemsData StartItems = new StartItemsData();
		public JokerData Joker = new JokerData();
		public ColerKillerData ColorKiller = new ColerKillerData();
		public MoreGreenData MoreGreen = new MoreGreenData();
		public SidekickPowerupData SidekickPowerup = new SidekickPowerupData();
		public SidekickRespawnData SidekickRespawn = new SidekickRespawnData();
		public CriticalDamageData CriticalDamage = new CriticalDamageData();
		public DodgeData Dodge = new DodgeData();
		public MoreMovesData MoreMoves = new MoreMovesData();
	}
	
	/// <summary>
	/// SplashTime and FeverTime values end up in ItemBalancing, not in AvatarDataProvider.
	/// </summary>
	public class AvatarData
	{
		public class Attack
		{
			/// <summary>
			/// Hit Points of the enemy for every avatar health point left
			/// </summary>
			public float DamageBase = 10.0f;
			
			/// <summary>
			/// The score that is received for a single avatar health point for defeating the enemy
			/// </summary>
			public float ScoreBase = 10.0f;
		}
		
		public class SplashTimeData
		{
			public int HPPerSplash = 10;
			public int SplashesAtOnce = 3;
			public float SplashDelay = 1.0f;
			public float StartDelay = 5.0f;
		}
		
		public class FeverTimeData
		{
			public float ComboIntervalTime = 4f;
			public float FeverTime = 4f;
			public float FeverMaxTime = 10f;
			public int NumberOfCombosToFever = 7;
			public float ExtraSecondsPerCombo = 2f;
			/// <summary>
			/// These three default to 0 when absent, and a multiplier of 0 is passed on unchanged.
			/// </summary>
			public float TimeDelayAfterCombo;
			public float ScoreMultiplier;
			public float DamageMultiplier;
		}
		
		public float SidekickAttackTime;
		public float BlockSelectionDestroyTime;
		
		/// <summary>
		/// Read into EnemyDataProvider.AttackDamageDelay rather than the avatar provider.
		/// </summary>
		public float AttackDamageDelay;
		
		/// <summary>
		/// Empty by default; ReadBalancingData hands these array references straight to
		/// AvatarDataProvider.
		/// </summary>
		public float[] BlockDamageMultiplier = new float[0];
		public float[] BlockScoreMultiplier = new float[0];
		
		public Attack AttackData = new Attack();
		
		public SplashTimeData SplashTime = new SplashTimeData();
		public FeverTimeData FeverTime = new FeverTimeData();
	}
	
	public class SpecialBlockData
	{
		public class BurnBlockData
		{
			public float Damage;
			public float FieldDamage;
		}
		
		public BurnBlockData BurnBlock = new BurnBlockData();
	}
	
	public class EnemyData
	{
		public float GlobalAttackStartDelay;
		/// <summary>
		/// Defaults of 0.5 and 1 hold when the JSON omits them; GlobalAttackStartDelay defaults to
		/// 0.
		/// </summary>
		public float GlobalAttackRate = 0.5f;
		public int GlobalAttackInterval = 1;
	}
	
	/// <summary>
	/// Root of the JSON document; each field name is a top-level key, so burn block values sit
	/// under a SpecialBlockData key.
	/// </summary>
	public class BalanceData
	{
		public ComboBlockData ComboBlocks = new ComboBlockData();
		public ItemsData Items = new ItemsData();
		public AvatarData Avatar = new AvatarData();
		public SpecialBlockData SpecialBlockData = new SpecialBlockData();
		public EnemyData Enemy = new EnemyData();
	}
	
	/// <summary>
	/// Directory in the synced client data that holds balancing files; GameLevelIO and
	/// SidekickBalancingIO use the same name.
	/// </summary>
	public const string ClientDataDirectory = "balancing";
	
	public static BalanceData ReadRawBalanceData(string balancingName)
	{
		string content = ClientDataSyncHandler.Instance.GetDirectory(ClientDataDirectory, true).GetFile(balancingName, true);
		
		// An absent or empty file yields a BalanceData built only from field initializers instead
		// of an exception.
		if (content == null || content.Length == 0)
		{
			return new BalanceData();
		}
		
		JsonSerializerSettings settings = new JsonSerializerSettings();
		// With Error, any JSON property lacking a matching field throws a
		// JsonSerializationException instead of being ignored.
		settings.MissingMemberHandling = MissingMemberHandling.Error;
		
		return JsonConvert.DeserializeObject<BalanceData>(content, settings);
	}
	
	
	public static void ReadBalancingData(string balancingName)
	{
		string content = ClientDataSyncHandler.Instance.GetDirectory(ClientDataDirectory, true).GetFile(balancingName, true);
		
		// Unlike ReadRawBalanceData, an absent file leaves every provider unchanged rather than
		// applying defaults.
		if (content == null || content.Length == 0)
		{
			return;
		}
		
		JsonSerializerSettings settings = new JsonSerializerSettings();
		settings.MissingMemberHandling = MissingMemberHandling.Error;
		
		BalanceData data = JsonConvert.DeserializeObject<BalanceData>(content, settings);
		
		BlockDataProvider blockData = CoreGameplay.Instance.BlockDataProvider;
		ItemBalancing itemBalancing = CoreGameplay.Instance.ItemBalancing;
		AvatarDataProvider avatarProvider = CoreGameplay.Instance.AvatarDataProvider;
		LevelDataProvider levelProvider = CoreGameplay.Instance.LevelDataProvider;
		EnemyDataProvider enemyProvider = CoreGameplay.Instance.EnemyDataProvider;
		
		// Fixed at 3 to match the three ComboBlocks fields; all five BlockDataProvider arrays are
		// replaced together so their indexes line up.
		int numberOfComboBlocks = 3;
		
		blockData.Name = new Behaviours.BehaviourType[numberOfComboBlocks];
		blockData.SpawnAfterComboNumber = new int[numberOfComboBlocks];
		blockData.DamageMultiplier = new float[numberOfComboBlocks];
		blockData.ScoreMultiplier = new float[numberOfComboBlocks];
		blockData.BaseScore = new int[numberOfComboBlocks];
		
		for (int i = 0; i < numberOfComboBlocks; i++)
		{
			ComboBlockData.ComboBlock comboBlock = null;
			
			if (i == 0)
			{
				comboBlock = data.ComboBlocks.Deathstar;
				blockData.Name[i] = BehaviourType.Deathstar;
			}
			else if (i == 1)
			{
				comboBlock = data.ComboBlocks.Darts;
				blockData.Name[i] = BehaviourType.Darts;
			}
			else if (i == 2)
			{
				comboBlock = data.ComboBlocks.Cleaner;
				blockData.Name[i] = BehaviourType.Cleaner;
			}
			else
			{
				continue;
			}
			
			// Copies the selected block's four values into the same index of the parallel arrays.
			blockData.SpawnAfterComboNumber[i] = comboBlock.SpawnAfterComoboNumber;
			blockData.DamageMultiplier[i] = comboBlock.DamageMultiplier;
			blockData.ScoreMultiplier[i] = comboBlock.ScoreMultiplier;
			blockData.BaseScore[i] = comboBlock.BaseScore;
		}
		
		// Distribution arrays are shared by reference with the deserialized data.
		itemBalancing.StartItemsDistCommon = data.Items.StartItems.Common.Distribution;
		itemBalancing.StartItemsDistRare = data.Items.StartItems.Rare.Distribution;
		itemBalancing.StartItemsDistLegend = data.Items.StartItems.Legend.Distribution;
		
		itemBalancing.JokerUsesCommon = data.Items.Joker.Common.Uses;
		itemBalancing.JokerUsesRare = data.Items.Joker.Rare.Uses;
		itemBalancing.JokerUsesLegend = data.Items.Joker.Legend.Uses;
		
		itemBalancing.ColorKillerDamageCommonMultiplier = data.Items.ColorKiller.Common.DamageMultiplier;
		itemBalancing.ColorKillerDamageRareMultiplier = data.Items.ColorKiller.Rare.DamageMultiplier;
		itemBalancing.ColorKillerDamageLegendMultiplier = data.Items.ColorKiller.Legend.DamageMultiplier;
		
		itemBalancing.ColorKillerCommonMunition = data.Items.ColorKiller.Common.Munition;
		itemBalancing.ColorKillerRareMunition = data.Items.ColorKiller.Rare.Munition;
		itemBalancing.ColorKillerLegendMunition = data.Items.ColorKiller.Legend.Munition;
		
		itemBalancing.ColorKillerLaunchInterval = data.Items.ColorKiller.General.LaunchInterval;
		itemBalancing.ColorKillerMissleFlightTime = data.Items.ColorKiller.General.MissleFlightTime;
		
		itemBalancing.MoreGreenCommonRate = data.Items.MoreGreen.Common.SpawnRate;
		itemBalancing.MoreGreenRareRate = data.Items.MoreGreen.Rare.SpawnRate;
		itemBalancing.MoreGreenLegendRate = data.Items.MoreGreen.Legend.SpawnRate;
		
		itemBalancing.SidekickPowerupCommon = data.Items.SidekickPowerup.Common.PowerMultiplier;
		itemBalancing.SidekickPowerupRare = data.Items.SidekickPowerup.Rare.PowerMultiplier;
		itemBalancing.SidekickPowerupLegend = data.Items.SidekickPowerup.Legend.PowerMultiplier;
		
		itemBalancing.SidekickRespawnCommon = data.Items.SidekickRespawn.Common.Respawn;
		itemBalancing.SidekickRespawnBubbleDestroyCommon = data.Items.SidekickRespawn.Common.BubbleDestroy;
		
		itemBalancing.SidekickRespawnRare = data.Items.SidekickRespawn.Rare.Respawn;
		itemBalancing.SidekickRespawnBubbleDestroyRare = data.Items.SidekickRespawn.Rare.BubbleDestroy;
		
		itemBalancing.SidekickRespawnLegend = data.Items.SidekickRespawn.Legend.Respawn;
		itemBalancing.SidekickRespawnBubbleDestroyLegend = data.Items.SidekickRespawn.Legend.BubbleDestroy;
		
		// DodgeChance comes from General and applies to every quality; only the dodge count varies
		// by quality.
		itemBalancing.DodgeDodgeChance = data.Items.Dodge.General.DodgeChance;
		itemBalancing.DodgeDodgesCommon = data.Items.Dodge.Common.Dodges;
		itemBalancing.DodgeDodgesRare = data.Items.Dodge.Rare.Dodges;
		itemBalancing.DodgeDodgesLegend = data.Items.Dodge.Legend.Dodges;
		
		itemBalancing.CriticalDamageMultiplierCommon = data.Items.CriticalDamage.Common.Multiplier;
		itemBalancing.CriticalDamageMultiplierRare = data.Items.CriticalDamage.Rare.Multiplier;
		itemBalancing.CriticalDamageMultiplierLegend = data.Items.CriticalDamage.Legend.Multiplier;
		
		itemBalancing.MoreMoveExtraTimeAfterPopup = data.Items.MoreMoves.ExtraTimeAfterPopup;
		itemBalancing.MoreMoveNumberOfExtraMoves = data.Items.MoreMoves.NumberOfExtraMoves;
		
		// Burn block values sit under SpecialBlockData in the JSON but are stored in
		// ItemBalancing.
		itemBalancing.BurnBlockDamage = data.SpecialBlockData.BurnBlock.Damage;
		itemBalancing.BurnBlockGridDamage = data.SpecialBlockData.BurnBlock.FieldDamage;
		
		avatarProvider.BlockDamageMultiplier = data.Avatar.BlockDamageMultiplier;
		avatarProvider.BlockScoreMultiplier = data.Avatar.BlockScoreMultiplier;
		avatarProvider.SidekickAttackTime = data.Avatar.SidekickAttackTime;
		
		// Splash and fever tuning sits under Avatar in the JSON but is written to ItemBalancing.
		itemBalancing.SplashTimeHPPerSplash = data.Avatar.SplashTime.HPPerSplash;
		itemBalancing.SplashTimeNumberOfSplashesAtOnce = data.Avatar.SplashTime.SplashesAtOnce;
		itemBalancing.SplashTimeSplashDelay = data.Avatar.SplashTime.SplashDelay;
		itemBalancing.SplashTimeStartDelay = data.Avatar.SplashTime.StartDelay;
		
		itemBalancing.FeverTimeComboIntervalTime = data.Avatar.FeverTime.ComboIntervalTime;
		itemBalancing.FeverTimeFeverTime = data.Avatar.FeverTime.FeverTime;
		itemBalancing.FeverTimeFeverMaxTime = data.Avatar.FeverTime.FeverMaxTime;
		itemBalancing.FeverTimeNumberOfCombosToFever = data.Avatar.FeverTime.NumberOfCombosToFever;
		itemBalancing.FeverTimeExtraSecondsPerCombo = data.Avatar.FeverTime.ExtraSecondsPerCombo;
		itemBalancing.FeverTimeTimeDelayAfterCombo = data.Avatar.FeverTime.TimeDelayAfterCombo;
		itemBalancing.FeverTimeDamageMultiplier = data.Avatar.FeverTime.DamageMultiplier;
		itemBalancing.FeverTimeScoreMultiplier = data.Avatar.FeverTime.ScoreMultiplier;
		
		// BlockSelectionDestroyTime becomes LevelDataProvider.BlockSelectionDestroy.
		levelProvider.BlockSelectionDestroy = data.Avatar.BlockSelectionDestroyTime;
		
		enemyProvider.AttackDamageDelay = data.Avatar.AttackDamageDelay;
		// Global enemy attack timing; per-enemy rates and intervals are loaded by GameLevelIO.
		enemyProvider.GlobalEnemyAttackRate = data.Enemy.GlobalAttackRate;
		enemyProvider.GlobalEnemyAttackInterval = data.Enemy.GlobalAttackInterval;
		enemyProvider.GlobalAttackStartDelay = data.Enemy.GlobalAttackStartDelay;
		
		// Soft Currency
		itemBalancing.SoftCurrencyComboMapping = new int[0];
	}
}
