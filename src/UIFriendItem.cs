using UnityEngine;

/// <summary>
/// One friend in the friend list: the highest level reached and, in the sidekick list, the
/// friend's sidekick.
/// </summary>
public class UIFriendItem : MonoBehaviour
{
	public enum FriendlistType
	{
		Friends,
		Sidekicks
	}

	[SerializeField]
	private UILabel m_labelLevel;
	[SerializeField]
	private UILabel m_labelSidekick;

	public void Set(ClientFriend friend, FriendlistType type)
	{
		m_labelLevel.text = friend.HighestLevel.ToString();
		SidekickClientHandler.Sidekick sidekick = type == FriendlistType.Sidekicks ? friend.GetSidekick() : null;
		m_labelSidekick.text = sidekick != null ? sidekick.Name : string.Empty;
	}
}
