using System;
using Priberen.MobileFramework;
using UnityEngine;

/// <summary>
/// A friend who plays the game, or the player (Self), as the world map and the debrief show them.
/// </summary>
public class ClientFriend
{
	readonly AccountFriendsResponse m_data;

	public ClientFriend(AccountFriendsResponse data, bool self)
	{
		m_data = data;
		Self = self;
	}

	public long UserId { get { return m_data.UserId; } }

	public bool Self { get; private set; }

	public string Name { get { return m_data.Name; } }

	/// <summary>
	/// The player's own level is read from the savegame held at the moment.
	/// </summary>
	public int HighestLevel
	{
		get
		{
			RsSaveGame savegame = Self ? ClientHandler.Instance.CurrentSavegame : null;
			return savegame != null ? savegame.HighestUnlockedLevel : m_data.HighestLevel;
		}
	}

	public bool IsPlayingThisGame { get { return m_data.UserId != 0; } }

	public int TournamentScore { get { return m_data.TournamentScore; } }

	/// <summary>
	/// 1 for the best score among the friends and the player; 0 without a score.
	/// </summary>
	public int TournamentRanking { get; set; }

	/// <summary>
	/// The friend data names no picture, so every friend shows the default portrait.
	/// </summary>
	public void GetAvatar(Action<Texture2D> callback)
	{
		ClientHandler.Instance.AvatarHandler.GetFriendAvatar((PMFFriend)null, callback);
	}

	/// <summary>
	/// The sidekick this friend lends, or null.
	/// </summary>
	public SidekickClientHandler.Sidekick GetSidekick()
	{
		return SidekickClientHandler.Instance.GetSidekickOfUser(UserId);
	}
}
