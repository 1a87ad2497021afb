using System;
using System.Collections.Generic;
using System.Linq;
using Priberen.MobileFramework;

/// <summary>
/// The friends who play the game, plus the player when there are any, ranked by tournament score.
/// Watches the Facebook and HeroZero connections and reports when one appears.
/// </summary>
public class FriendsClient : IUpdateInjection
{
	public event Action OnFriendsChanged;
	public event Action OnFBConnection;
	public event Action OnHZConnection;

	List<ClientFriend> m_friends = new List<ClientFriend>();
	bool m_fbConnected;
	bool m_hzConnected;

	public static FriendsClient Create(UpdateInjectorHandler updateInjector)
	{
		FriendsClient client = new FriendsClient();
		updateInjector.Add(client);
		return client;
	}

	public List<ClientFriend> Friends
	{
		get { return new List<ClientFriend>(m_friends); }
	}

	public bool IsFBConnected()
	{
		return PMF.Instance.ActiveUser.Connection.IsConnected("Facebook");
	}

	public bool IsHZConnected()
	{
		return PMF.Instance.ActiveUser.Connection.IsConnected("HeroZero");
	}

	public void Clear()
	{
		m_friends = new List<ClientFriend>();
		NotifyFriendsChanged();
	}

	public void UpdateFriends(AccountFriendsResponse[] accountFriends)
	{
		List<ClientFriend> friends = new List<ClientFriend>();
		if (accountFriends != null && accountFriends.Length > 0)
		{
			foreach (AccountFriendsResponse data in accountFriends)
			{
				friends.Add(new ClientFriend(data, false));
			}
			friends.Add(new ClientFriend(new AccountFriendsResponse { UserId = long.Parse(PMF.Instance.ActiveUser.UserId), HighestLevel = 1 }, true));
		}

		int rank = 0;
		foreach (ClientFriend friend in friends.OrderByDescending(f => f.TournamentScore))
		{
			friend.TournamentRanking = friend.TournamentScore > 0 ? ++rank : 0;
		}

		m_friends = friends;
		NotifyFriendsChanged();
	}

	void NotifyFriendsChanged()
	{
		if (OnFriendsChanged != null)
		{
			OnFriendsChanged();
		}
	}

	public void Start()
	{
		m_fbConnected = IsFBConnected();
		m_hzConnected = IsHZConnected();
	}

	/// <summary>
	/// A connection that was not there in the frame before raises its event once.
	/// </summary>
	public void Update()
	{
		bool fb = IsFBConnected();
		bool hz = IsHZConnected();
		if (fb && !m_fbConnected && OnFBConnection != null)
		{
			OnFBConnection();
		}
		if (hz && !m_hzConnected && OnHZConnection != null)
		{
			OnHZConnection();
		}
		m_fbConnected = fb;
		m_hzConnected = hz;
	}

	public void OnDestroy()
	{
	}
}
