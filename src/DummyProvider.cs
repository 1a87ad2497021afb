/*
 * A Unity component exposing test settings as public fields, which it turns into newly built data
 * provider objects each time a property is read. Level and avatar data copy selected fields from
 * this component, while enemy and block data come back with their own built-in defaults.
 */
using System;
using UnityEngine;
using static Behaviours;

public class DummyProvider: MonoBehaviour
{
		public bool LoadGUI;
		public bool MakeBubblesNotRandom = true;
		public int RowsOfBubbles = 9;
		public int ColumnsOfBubbles = 10;
		public string LoadLevel = "0";
		public bool TabAgainAfterLock = true;
		public bool UseWorldMapData;
		
		
		
		public float AvatarDamageValue = 1.0f;
		public float AvatarScoreValue = 1.0f;
		/// <summary>
		/// The three sidekick arrays each default to three entries.
		/// </summary>
		public int[] SidekickAttackStrength = new int[] {100,200,500};
		public int[] SidekickScorePoints = new int[] {1000,2000,4000};
		public Sidekicks.Type[] SidekickType = new Sidekicks.Type[] {Sidekicks.Type.SK_dog_00,Sidekicks.Type.SK_dog_00,Sidekicks.Type.SK_dog_00};
		public Items.Type[] ActiveItems;
		public Items.Quality[] QualityOfTheItems;
		
		/// <summary>
		/// Each read builds a new LevelDataProvider and copies only the lock tab flag into it.
		/// </summary>
		public LevelDataProvider LevelData
		{
				get
				{
						LevelDataProvider data = new LevelDataProvider();
						data.TabAgainAfterLock = TabAgainAfterLock;
						return data;
				}
		}

		public EnemyDataProvider EnemyData
		{
				get
				{
						EnemyDataProvider data = new EnemyDataProvider();
						return data;
				}
		}

		/// <summary>
		/// Copies the avatar values, the three sidekick arrays and the item settings. SidekickType
		/// goes into the sidekick texture setting.
		/// </summary>
		public AvatarDataProvider AvatarData
		{
				get
				{
						AvatarDataProvider data = new AvatarDataProvider();
						data.DamageValue = AvatarDamageValue;
						data.ScoreValue = AvatarScoreValue;
						data.SidekickAttackStrength = SidekickAttackStrength;
						data.SidekickTexture = SidekickType;
						data.SidekickScoreValue = SidekickScorePoints;
						data.ActiveItems = ActiveItems;
						data.QualityOfTheItems = QualityOfTheItems;
						return data;
				}
		}

		/// <summary>
		/// Returns a new BlockDataProvider with its built-in defaults. No field of this component
		/// affects it.
		/// </summary>
		public BlockDataProvider BlockData
		{
				get
				{
						BlockDataProvider data = new BlockDataProvider();
						return data;
				}
		}
}
