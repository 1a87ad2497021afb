/*
 * Loads one level's JSON and pushes it into the avatar, enemy and level providers on
 * CoreGameplay.Instance. The file comes from a Resources TextAsset when client initialization is
 * not allowed, no level number is set or the designer tool's UseClientData flag is set, and from
 * the synced balancing directory otherwise. Parsing uses Json.NET defaults, so unknown keys are
 * ignored and absent ones keep the field initializers. If the source is missing or empty, no
 * provider is touched.
 */
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using System.Linq;

public class GameLevelIO
{
	public class AvatarData
	{
		public int NumberOfRounds = 10;
	}
	
	public class EnemyData
	{
		public string Type = string.Empty;
		public float AttackRate = 0f;
		public int AttackInterval = 0;
		
		/// <summary>
		/// Defaults of 100000 HP and score 10 apply per enemy when the JSON omits them.
		/// </summary>
		public int HP = 100000;
		
		public float AttackStrength = 1f;
		
		public int ScoreValue = 10;
	}
	
	public class SoftCurrencyData
	{
		public int AtWin = 100;
		public int AtLoss = 20;
	}
	
	public class LevelData
	{
		public AvatarData Avatar = new AvatarData();
		public EnemyData[] Enemies = new EnemyData[0];
		
		public float EnemyKillMultiplier;
		
		public SoftCurrencyData SoftCurrency = new SoftCurrencyData();
		
		public string[] ColorBlocks = new string[] { "Red" };
		/// <summary>
		/// Needs at least three entries; ReadLevelData reads indexes 0 to 2 as the one-, two- and
		/// three-duck score goals.
		/// </summary>
		public int[] DuckGoals = new int[] { 1, 2, 3 };
		public string[] Board;
	}
	
	public const string LevelClientDataDirectory = "balancing";
	
	public static void ReadLevelData(string levelName)
	{
		LevelData data = null;
		
		if (ClientHandler.AllowedToInit == false ||
			ClientHandler.Instance.MainGameClient.LevelToLoad == 0 ||
		    (GameDesignerTool.Instance != null && GameDesignerTool.Instance.UseClientData))
		{
			TextAsset textAsset = Resources.Load<TextAsset>(levelName);
			
			if (textAsset == null)
			{
				Debug.LogError("'" + levelName + "' doesn't exist!");
				return;
			}
			
			data = JsonConvert.DeserializeObject<LevelData>(textAsset.text);
		}
		else
		{
			// Current code gets File from Cache, if File doesn't exist, function returns null
			string content = ClientDataSyncHandler.Instance.GetDirectory(LevelClientDataDirectory, true).GetFile(levelName, true);

			if (content == null || content.Length == 0)
			{
				return;
			}
			
			data = JsonConvert.DeserializeObject<LevelData>(content);
		}
		
		AvatarDataProvider avatarProvider = CoreGameplay.Instance.AvatarDataProvider;
		EnemyDataProvider enemyProvider = CoreGameplay.Instance.EnemyDataProvider;
		LevelDataProvider levelProvider = CoreGameplay.Instance.LevelDataProvider;
		
		avatarProvider.NumberOfRounds = Get<int>(levelName, "avatar_hp", data.Avatar.NumberOfRounds);
		
		// The six enemy arrays are rebuilt with one slot per enemy in the JSON, in file order.
		enemyProvider.EnemyType = new Enemies.Type[data.Enemies.Length];
		enemyProvider.EnemyAttackRate = new float[data.Enemies.Length];
		
		enemyProvider.EnemyHP = new int[data.Enemies.Length];
		
		enemyProvider.EnemyAttackStrength = new float[data.Enemies.Length];
		enemyProvider.EnemyAttackInterval = new int[data.Enemies.Length];
		enemyProvider.EnemyScoreValue = new int[data.Enemies.Length];

		for (int i = 0; i < data.Enemies.Length; i++)
		{
			enemyProvider.EnemyType[i] = Enemies.GetTypeFromString(Get<string>(levelName, EnemyName("type", i), data.Enemies[i].Type));
			enemyProvider.EnemyAttackRate[i] = Get<float>(levelName, EnemyName("at_rate", i), data.Enemies[i].AttackRate);
			enemyProvider.EnemyHP[i] = Get<int>(levelName, EnemyName("hp", i), data.Enemies[i].HP);
			
			enemyProvider.EnemyAttackStrength[i] = Get<float>(levelName, EnemyName("at_strength", i), data.Enemies[i].AttackStrength);
			enemyProvider.EnemyAttackInterval[i] = Get<int>(levelName, EnemyName("at_interval", i), data.Enemies[i].AttackInterval);
			enemyProvider.EnemyScoreValue[i] = Get<int>(levelName, EnemyName("score", i), data.Enemies[i].ScoreValue);
		}
		
		levelProvider.BlockNames = data.ColorBlocks;
		levelProvider.Board = data.Board;
		
		levelProvider.ScoreGoal = new int[]
		{
			Get<int>(levelName, "score_1_duck", data.DuckGoals[0]),
			Get<int>(levelName, "score_2_ducks", data.DuckGoals[1]),
			Get<int>(levelName, "score_3_ducks", data.DuckGoals[2])
		};
		
		// This test omits the UseClientData clause, so a level read from Resources because of the
		// designer tool still gets the fixed 6 by 7 grid when a level number is set.
		if (ClientHandler.AllowedToInit && ClientHandler.Instance.MainGameClient.LevelToLoad != 0)
		{
			levelProvider.Rows = 6;
			levelProvider.Columns = 7;
		}
		else
		{
			levelProvider.Rows = CoreGameplay.Instance.DummyProvider.RowsOfBubbles;
			levelProvider.Columns = CoreGameplay.Instance.DummyProvider.ColumnsOfBubbles;
		}
		
		levelProvider.SoftCurrencyAtWin = data.SoftCurrency.AtWin;
		levelProvider.SoftCurrencyAtLoss = data.SoftCurrency.AtLoss;
	}
	
	private static string EnemyName(string variableName, int index)
	{
		// Builds one-based keys: index 0 with hp gives enemy_1_hp.
		return string.Format("enemy_{0}_{1}", index + 1, variableName);
	}
	
	private static T Get<T>(string levelName, string attributeName, T defaultValue)
	{
		return defaultValue;
	}
}
