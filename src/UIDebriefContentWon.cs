/*
 * Fills the won part of the debrief: plays the won sound on the first Init, starts the score
 * handler with the caller's done callback and shows friends' tournament ranks. The ranking list is
 * rebuilt on Init and whenever the friends client reports changes, but only when connected through
 * FB or HZ; otherwise a not-connected view is shown. The share buttons post the stored score and
 * level.
 */
using System;
using System.Collections.Generic;

using DarkTonic.MasterAudio;

using Galvomex;

using System.Linq;

using UnityEngine;

public class UIDebriefContentWon : MonoBehaviour
{
	[SerializeField]
	private UIButton m_buttonFacebook;

	[SerializeField]
	private UIButton m_buttonTwitter;

	[SerializeField]
	private UIScrollView m_tournamentScrollView;

	[SerializeField]
	private UIGrid m_tournamentGrid;

	[SerializeField]
	private GameObject m_goTournamentItemPrefab;

	[SerializeField]
	private GameObject m_goTournamentConnected;

	[SerializeField]
	private GameObject m_goTournamentNotConnected;

	[SerializeField]
	private UILabel m_labelTournamentHeader;

    [SerializeField]
    private UIDebriefScoreHandler scoreHandler;

	private MainGameClient.DebriefData m_data;

	private bool m_bShown;

    void Awake()
    {
        // Subscribed in Awake so friend changes also rebuild the list; OnDestroy unsubscribes only
        // if ClientHandler still exists.
        ClientHandler.Instance.FriendsClient.OnFriendsChanged += FriendsClient_OnFriendsChanged;
    }

    void OnDestroy()
    {
        if (ClientHandler.Instance != null)
        {
            ClientHandler.Instance.FriendsClient.OnFriendsChanged -= FriendsClient_OnFriendsChanged;
        }
    }

	private void Start()
	{
		m_buttonFacebook.onClick.Add(new EventDelegate(ShareFacebook));
		m_buttonTwitter.onClick.Add(new EventDelegate(ShareTwitter));
	}

	private void ShareFacebook()
	{
		ShareClientHandler.LevelHighscoreShare(m_data.Score, m_data.Level).Share(SharePlatform.Facebook, m_buttonFacebook.gameObject);
	}

	private void ShareTwitter()
	{
		ShareClientHandler.LevelHighscoreShare(m_data.Score, m_data.Level).Share(SharePlatform.Twitter, m_buttonTwitter.gameObject);
	}

	public void Init(MainGameClient.DebriefData data, System.Action animationsDone)
	{
		// Stored first because the share buttons read the score and level from it.
		m_data = data;

		if (!m_bShown)
		{
			SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/Maingame/Maingame_Level_Won", false);
		}

		m_bShown = true;

        scoreHandler.Init(m_data.Score, m_data.NewHighscore, animationsDone);

		SetTournamentContainer();
	}

	private void SetTournamentContainer()
	{
		if (ClientHandler.Instance.FriendsClient.IsFBConnected() || ClientHandler.Instance.FriendsClient.IsHZConnected())
		{
			m_labelTournamentHeader.text = LocText.Text("debrief/won/tournamentRankingHeader");
			FriendsClient_OnFriendsChanged();
		}
		else
		{
			m_labelTournamentHeader.text = LocText.Text("debrief/won/tournamentRankingNotConnected");

			m_goTournamentConnected.SetActive(false);
			m_goTournamentNotConnected.SetActive(true);
		}
	}

	void FriendsClient_OnFriendsChanged()
	{
		// Without a connection, the existing rows are left as they are.
		if (!ClientHandler.Instance.FriendsClient.IsFBConnected() && !ClientHandler.Instance.FriendsClient.IsHZConnected())
			return;

		// Walks backwards because destroying a child shifts the later indices; DestroyImmediate
		// removes the children before Reposition runs in this frame.
		for (int i = m_tournamentGrid.transform.childCount - 1; i >= 0; i--)
			DestroyImmediate(m_tournamentGrid.transform.GetChild(i).gameObject);
		m_tournamentGrid.GetChildList().Clear();

		m_goTournamentConnected.SetActive(true);
		m_goTournamentNotConnected.SetActive(false);

		List<ClientFriend> friends = ClientHandler.Instance.FriendsClient.Friends;
		// Ascending order puts rank 1 first; the loop skips rankings of 0 or less and friends not
		// playing, so ranks 3, 0 and 1 give rows 1 then 3.
		friends = friends.OrderBy(f => f.TournamentRanking).ToList();

		foreach (ClientFriend friend in friends)
		{
			if (friend.IsPlayingThisGame && friend.TournamentRanking > 0)
			{
				GameObject tournamentItemGo = NGUITools.AddChild(m_tournamentGrid.gameObject, m_goTournamentItemPrefab);
				UIDebriefTournamentItem tournamentItem = tournamentItemGo.GetComponent<UIDebriefTournamentItem>();
				tournamentItem.Set(friend);
			}
		}

		// Lays out the new rows, then resets the scroll view to them.
		m_tournamentGrid.Reposition();

		m_tournamentScrollView.ResetPosition();
		m_tournamentScrollView.RestrictWithinBounds(true, true, false);
	}
}
