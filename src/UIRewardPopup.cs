/*
 * Reward popup scene for tournament results, finished challenges and ad rewards. The static Open
 * stores the type, message and close callback in static fields, then opens the scene. Opened reads
 * those fields to set the header, show the matching content panel, list the rewards and set up the
 * coin animation. PostClose accepts the message with an empty string, then runs the stored
 * callback. A second Open while the popup is open is ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIRewardPopup : AdditiveUI
{
    [Serializable]
    public class Map
    {
        public EType Type;
        public UIRewardPopupContent Content;
    }

    public enum EType
    {
        TournamentComplete,
        ChallengeDone,
        AdReward
    }

    [SerializeField]
    private UIButton m_buttonTwitterShare;

    [SerializeField]
    private UIButton m_buttonFacebookShare;

    [SerializeField]
    private UIRewardsContainer m_rewardsContainer;

    [SerializeField]
    private Map[] m_arrContents;

    [SerializeField]
    private UILabel m_labelHeader;

    [SerializeField]
    private CoinAnimations.RewardsCoinAnimationSettings coinAnimation;

    // private references
    private Dictionary<EType, UIRewardPopupContent> m_dictMapping;

    // cache
    private static EType m_typeCache;

    /// <summary>
    /// These fields are static so that Open, which runs without an instance, can hand its arguments
    /// to the popup. Each accepted Open overwrites them.
    /// </summary>
    private static ClientMessage m_messageCache;

    private static Action m_closedActionCache = null;

    private void Start()
    {
        m_buttonFacebookShare.onClick.Add(new EventDelegate(ShareFacebook));
        m_buttonTwitterShare.onClick.Add(new EventDelegate(ShareTwitter));
    }


    /// <summary>
    /// During gameplay (CoreGameplay.Instance present) the panel blocker is shown; otherwise the
    /// normal panel is shown.
    /// </summary>
    private void ShowHUD()
    {
        if (CoreGameplay.Instance != null)
        {
            UIMainUINotifier.ShowPanelBlocker();
        }
        else
        {
            UIMainUINotifier.ShowPanel();
        }
    }

    public override string GetInstanceScene()
    {
        return "MenuRewardPopup";
    }

    protected override IEnumerator Opened()
    {
        SetTitel();
        yield return StartCoroutine(base.Opened());
        
    }

    private void SetTitel()
    {
        // The key comes from the lower-cased type name. For example, ChallengeDone gives
        // "popup/challengedone/header".
        m_labelHeader.text = LocText.Text("popup/" + m_typeCache.ToString().ToLower() + "/header");
        SetContent();
        SetUpRewards();
        UIMainHandler.HidePanels(true);
        ShowHUD();
    }

    /// <summary>
    /// Panels are restored before the base close runs, and the coin animation is deactivated only
    /// after it finishes.
    /// </summary>
    protected override IEnumerator PreClose()
    {
        UIMainHandler.HidePanels(false);
        yield return StartCoroutine(base.PreClose());
        coinAnimation.Deactivate();

        yield return null;
    }

    protected override void PostClose()
    {
        base.PostClose();

        // reset requests
        m_messageCache.Accept(string.Empty);

        if (m_closedActionCache != null)
        {
            m_closedActionCache();
        }
    }

    public static void Open(EType type, ClientMessage message, Action closed)
    {
        if (IsUIOpen("MenuRewardPopup"))
        {
            Debug.Log("Menu reward popup already opened!");
            return;
        }

        m_messageCache = message;
        m_closedActionCache = closed;
        m_typeCache = type;

        AdditiveUI.Open("MenuRewardPopup");
    }

    /// <summary>
    /// Builds the type-to-panel dictionary on first use; ToDictionary throws if m_arrContents
    /// repeats a Type. Only the panel for the cached type is activated and given the cached
    /// message, and all others are hidden. A type with no entry shows no panel.
    /// </summary>
    private void SetContent()
    {
        if (m_dictMapping == null)
        {
            m_dictMapping = m_arrContents.ToDictionary(kvp => kvp.Type, kvp => kvp.Content);
        }

        foreach (var reference in m_dictMapping.Keys)
        {
            m_dictMapping[reference].gameObject.SetActive(m_typeCache == reference);

            if (m_typeCache == reference)
            {
                m_dictMapping[reference].Init(m_messageCache);
            }
        }
    }
    
    private void SetUpRewards()
    {
        m_rewardsContainer.AddRewards(m_messageCache.Reward);
        // The coin animation uses the Value of the first reward entry. First throws if the reward
        // collection is empty.
        var topValue = m_messageCache.Reward.First();
        coinAnimation.Setup(topValue.Value);
    }

    private void ShareFacebook()
    {
        this.Share(SharePlatform.Facebook, m_buttonFacebookShare.gameObject);
    }

    private void ShareTwitter()
    {
        this.Share(SharePlatform.Twitter, m_buttonTwitterShare.gameObject);
    }

    private void Share(SharePlatform platform, GameObject button)
    {
        ISharePreparer share = null;
        // Only ChallengeDone and TournamentComplete build a share, casting the cached message to
        // their own message type. AdReward leaves share null, so both share buttons do nothing.
        switch (m_typeCache)
        {
            case EType.ChallengeDone:
                share = ShareClientHandler.ChallengeDoneShare((ChallengeRewardMessage)m_messageCache);
                break;

            case EType.TournamentComplete:
                share = ShareClientHandler.TournamentResultShare((TournamentResultMessage)m_messageCache);
                break;
        }

        if (share != null)
        {
            share.Share(platform, button);
        }
    }
}
