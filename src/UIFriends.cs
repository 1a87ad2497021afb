using UnityEngine;

/// <summary>
/// The friend list (scene "MenuFriends"), of all friends or of those who can lend a sidekick.
/// </summary>
public class UIFriends : AdditiveUI
{
	[SerializeField]
	private UIGrid m_grid;
	[SerializeField]
	private GameObject m_itemPrefab;

	private static UIFriendItem.FriendlistType m_type;

	public static void Open(UIFriendItem.FriendlistType type)
	{
		m_type = type;
		AdditiveUI.Open(HP.Scenes.Friendlist);
	}

	public override string GetInstanceScene()
	{
		return HP.Scenes.Friendlist;
	}

	protected override void PreOpen()
	{
		foreach (Transform child in m_grid.GetChildList())
			Destroy(child.gameObject);

		foreach (ClientFriend friend in ClientHandler.Instance.FriendsClient.Friends)
		{
			if (friend.Self || (m_type == UIFriendItem.FriendlistType.Sidekicks && friend.GetSidekick() == null))
				continue;
			NGUITools.AddChild(m_grid.gameObject, m_itemPrefab).GetComponent<UIFriendItem>().Set(friend, m_type);
		}
		m_grid.Reposition();
	}
}
