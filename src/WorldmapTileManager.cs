using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The world map's tiles and levels. On load it picks the level the map opens at, plays the unlock
/// of a level won since the last visit, sets up the sidekick cages and, after "next" in the
/// debrief, opens the next level's info box.
/// </summary>
public class WorldmapTileManager : MonoBehaviour
{
	private const float TileLength = 40f;

	public static WorldmapTileManager Instance { get; private set; }

	/// <summary>
	/// The level the world map opens at.
	/// </summary>
	public static int LevelToLoad { get; set; }

	public static bool OpenNextLevelAfterLoad { get; set; }

	public static event Action<bool> Loaded;

	private List<WorldmapTile> m_tiles;
	private List<WorldmapLevel> m_levels;
	private WorldMap.RewardManager m_rewards;

	public IEnumerable<WorldmapTile> Tiles { get { return m_tiles; } }

	public WorldmapTile CurrentTile { get; private set; }

	private void Awake()
	{
		Instance = this;
		m_tiles = GetComponentsInChildren<WorldmapTile>().OrderBy(t => t.Area * 100 + t.Tile).ToList();
		m_levels = GetComponentsInChildren<WorldmapLevel>().OrderBy(l => l.ID).ToList();
		WorldmapCamera.MovedEvent += WorldmapCamera_MovedEvent;
	}

	private void OnDestroy()
	{
		WorldmapCamera.MovedEvent -= WorldmapCamera_MovedEvent;
		if (Instance == this)
			Instance = null;
	}

	private void Start()
	{
		int highest = ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel;
		int played = ClientHandler.Instance.MainGameClient.LevelToLoad;
		LevelToLoad = Mathf.Min(played > 0 ? played + (OpenNextLevelAfterLoad ? 1 : 0) : highest, highest);
		WorldmapLevel level = GetLevelWithID(LevelToLoad);
		if (level != null)
			CurrentTile = level.ParentTile;

		if (Loaded != null)
			Loaded(true);

		// A level unlocked by the last game shows its unlock, and the avatar walks there.
		int unlocked = PlayerPrefs.GetInt(HP.Save.UnlockedLevel, -1);
		WorldmapLevel unlockedLevel = GetLevelWithID(unlocked);
		if (unlockedLevel != null)
		{
			PlayerPrefs.SetInt(HP.Save.UnlockedLevel, -1);
			StartCoroutine(unlockedLevel.UnlockLevel());
			WorldmapLevel previous = GetLevelWithID(unlocked - 1);
			if (previous != null && WorldmapFriend.Self != null)
				WorldmapFriend.Self.MoveAvatar(previous, unlockedLevel);
		}

		m_rewards = new WorldMap.RewardManager(m_levels);
		m_rewards.ClaimPending();

		if (OpenNextLevelAfterLoad)
		{
			OpenNextLevelAfterLoad = false;
			WorldmapScroller.Instance.ScrollToLevel(LevelToLoad);
		}
	}

	/// <summary>
	/// The level with that number, or null when the map has none.
	/// </summary>
	public static WorldmapLevel GetLevelWithID(int id)
	{
		if (Instance == null)
			return null;
		return Instance.m_levels.FirstOrDefault(l => l.ID == id);
	}

	private void WorldmapCamera_MovedEvent(Transform cameraTransform)
	{
		// Tiles follow each other along z, TileLength apart.
		int index = Mathf.FloorToInt(cameraTransform.position.z / TileLength);
		if (index >= 0 && index < m_tiles.Count)
			CurrentTile = m_tiles[index];
	}
}
