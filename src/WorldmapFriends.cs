/*
 * Spawns the world map markers for the player and their friends once WorldmapTileManager reports
 * it has loaded, and rebuilds them whenever the friends client reports a change. Each rebuild
 * destroys the previous markers, groups friends by highest level and creates at most three markers
 * per level. With no friends, only the player's own marker is created, at the savegame's highest
 * unlocked level.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldmapFriends : MonoBehaviour 
{
	/////////////////////////////////////////////////////////////////////////
	// Static Vars

	private const string AvatarItemPath = "MenuWorldmap/WorldmapAvatar";
	private const string FriendItemPath = "MenuWorldmap/WorldmapFriend";


	/////////////////////////////////////////////////////////////////////////
	// Vars

	private Transform m_trPrefabAvatar;
	private Transform m_trPrefabFriend;

	private List<WorldmapFriend> m_liWorldmapFriends;

	/////////////////////////////////////////////////////////////////////////
	// Start

	void Awake()
	{
		m_trPrefabAvatar = Resources.Load<Transform>( AvatarItemPath );
		m_trPrefabFriend = Resources.Load<Transform>( FriendItemPath );
		WorldmapTileManager.Loaded += WorldmapTileManager_Loaded;
	}

	void OnDestroy()
	{
		WorldmapTileManager.Loaded -= WorldmapTileManager_Loaded;
		if( ClientHandler.Instance != null )
			ClientHandler.Instance.FriendsClient.OnFriendsChanged -= UpdateFriends;
	}

	void WorldmapTileManager_Loaded (bool obj)
	{
		// This handler runs only for the first load; later rebuilds come from OnFriendsChanged,
		// which is subscribed here and removed in OnDestroy.
		WorldmapTileManager.Loaded -= WorldmapTileManager_Loaded;
		ClientHandler.Instance.FriendsClient.OnFriendsChanged += UpdateFriends;
		UpdateFriends();
	}

	private void UpdateFriends()
	{
		// Reset
		if( m_liWorldmapFriends != null && m_liWorldmapFriends.Count > 0 ) {
			foreach( WorldmapFriend wmf in m_liWorldmapFriends ) {
				Destroy( wmf.gameObject );
			}
			m_liWorldmapFriends.Clear();
		}

		// Load Friends
		List<ClientFriend> liFriends = ClientHandler.Instance.FriendsClient.Friends;

		// Friends are keyed by HighestLevel so that the markers on each level get consecutive slot
		// indices.
		Dictionary<int, List<ClientFriend>> dict = new Dictionary<int, List<ClientFriend>>();
		
		foreach( ClientFriend friend in liFriends ) {
			if( !dict.ContainsKey( friend.HighestLevel ) )
				dict[ friend.HighestLevel ] = new List<ClientFriend>();
			// An entry already in that level's list is logged and skipped, so no level gets two
			// markers for the same entry.
			if( dict[ friend.HighestLevel ].Contains( friend ) )
			{
				Debug.LogError("Duplicate friend!");
				continue;
			}
			dict[ friend.HighestLevel ].Add( friend );
		}


		// Handle Self
		if( liFriends == null || liFriends.Count == 0 ) {
			// Spieler ist alleine. Erzeuge den eigenen Char
			m_liWorldmapFriends = new List<WorldmapFriend>();
			WorldmapFriend wSelf = ((Transform)Instantiate( m_trPrefabAvatar )).gameObject.GetComponent<WorldmapFriend>();
			wSelf.SetSelf( ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel );
			m_liWorldmapFriends.Add( wSelf );
		}
		else {
			m_liWorldmapFriends = new List<WorldmapFriend>();
			
			// Spieler hat freunde :D
			WorldmapFriend wmFriend;
			int slotId = 0;

			foreach( int key in dict.Keys )
			{
				slotId = 0;
				foreach( ClientFriend friend in dict[ key ] ) {
					// Friends with no level, or who are not playing this game, are skipped without
					// using up a slot index.
					if( friend.HighestLevel <= 0 || !friend.IsPlayingThisGame )
						continue;

					// The local player's entry uses the avatar prefab and still advances slotId,
					// although Set places it at the level's avatar slot.
					wmFriend = ((Transform)Instantiate( friend.Self ? m_trPrefabAvatar : m_trPrefabFriend )).gameObject.GetComponent<WorldmapFriend>();
					wmFriend.Set( friend, slotId );
					
					m_liWorldmapFriends.Add( wmFriend );

					//Only a maximum of 3 per level, may be changed if we have more slots.
					slotId++;
					if( slotId >= 3 )
						break;
				}
			}
		}
	}
}
