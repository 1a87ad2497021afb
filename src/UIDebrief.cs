/*
 * Runs the debrief screen shown after a level, as an additive UI registered under GameDebrief.
 * When opened, it reads the current debrief data, sets the header and button labels, activates the
 * won or lost content and starts the matching coin animation. Buttons stay hidden until the won
 * content reports its animations done, and after a loss they return at once. Each click goes
 * through UICheckMessageReward.Init with a callback that either replays the stage or closes the
 * debriefs and loads MenuMain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galvomex;


using Keiwando.BigInteger;

using UnityEngine;

public class UIDebrief : AdditiveUI
{
	private const string SceneName = "GameDebrief";

	[SerializeField]
	private UILabel m_labelHeader;

	[SerializeField]
	private UIButton m_buttonLeft;

	[SerializeField]
	private UILabel m_labelBtnLeft;

	[SerializeField]
	private UIButton m_buttonCenter;

	[SerializeField]
	private UILabel m_labelBtnCenter;

	[SerializeField]
	private UIButton m_buttonRight;

	[SerializeField]
	private UILabel m_labelBtnRight;

	[SerializeField]
	private UIDebriefContentWon m_wonContainer;

	[SerializeField]
	private UIDebriefContentLost m_lostContainer;

    [SerializeField]
    private CoinAnimations.DebriefCoinAnimationSelector coinAnimations;

	private MainGameClient.DebriefData m_data;

	/// <summary>
	/// Extra argument for the loading scene: Won after a win, null otherwise.
	/// </summary>
	private string WonLevelAdditionalTadaForLoadingScene
	{
		get { return m_data.Won ? "Won" : null; }
	}

	private void Start()
	{
		m_buttonLeft.onClick.Add(new EventDelegate(ButtonLeft_OnClick));
		m_buttonCenter.onClick.Add(new EventDelegate(ButtonCenter_OnClick));
		m_buttonRight.onClick.Add(new EventDelegate(ButtonRight_OnClick));
	}

	/// <summary>
	/// Releases any tutorial input lock before leaving for the world map.
	/// </summary>
	private void ButtonLeft_OnClick()
	{
		if (TutorialUIHandler.Instance.Script != null)
		{
			TutorialUIHandler.Instance.Script.UnlockInput();
			TutorialUIHandler.Instance.Script.UnShow();
		}

		UICheckMessageReward.Init(GotoWorldmap);
	}

	public void BackButton_Pressed()
	{
		ButtonLeft_OnClick();
	}

	private void ButtonCenter_OnClick()
	{
		if (m_data.Won)
            UICheckMessageReward.Init(DoReplay);
	}

	/// <summary>
	/// Matches the labels from UpdateValues: next level after a win, replay after a loss.
	/// </summary>
	private void ButtonRight_OnClick()
	{
        if (m_data.Won)
            UICheckMessageReward.Init(GotoNext);
        else
            UICheckMessageReward.Init(DoReplay);
	}

	private void DoReplay()
	{
		StageRestarter restarter = new StageRestarter();
		restarter.Restart();
	}

	private void GotoNext()
	{
		// Close all open debrief UIs
		foreach (AdditiveUI ui in GetAllOpenUIs())
		{
			if (ui is UIDebrief)
				ui.CloseThis();
		}

		// Set before the load so the next level opens once MenuMain loads; GotoWorldmap clears it.
		WorldmapTileManager.OpenNextLevelAfterLoad = true;

		LoadSceneHelper.Load("MenuMain", false, true, true, false, 0, 0, null, WonLevelAdditionalTadaForLoadingScene);
	}

	private void GotoWorldmap()
	{
		// Close all open debrief UIs
		foreach (AdditiveUI ui in GetAllOpenUIs())
		{
			if (ui is UIDebrief)
				ui.CloseThis();
		}

		WorldmapTileManager.OpenNextLevelAfterLoad = false;

		LoadSceneHelper.Load("MenuMain", false, true, true, false, 0, 0, null, WonLevelAdditionalTadaForLoadingScene);
	}

	public override string GetInstanceScene()
	{
		return SceneName;
	}

	/// <summary>
	/// Data and labels are set before base.Opened plays the open tween.
	/// </summary>
	protected override IEnumerator Opened()
	{
		m_data = ClientHandler.Instance.MainGameClient.CurrentDebriefData;
		UpdateValues();

		UIMainUINotifier.ShowPanel();
		
		yield return StartCoroutine(base.Opened());
	}

	protected override IEnumerator PreClose()
	{
		base.PreClose();
        coinAnimations.Deactivate();

		yield return null;
	}

	private void UpdateValues()
	{
		//Update header and buttons
		string keyHeader = m_data.Won ? "won" : "lost";
		m_labelHeader.text = LocText.Text("debrief/" + keyHeader + "/header", m_data.Level.ToString());

		m_labelBtnLeft.text = LocText.Text("debrief/button/worldmap");
		if (m_data.Won)
		{
			m_buttonCenter.gameObject.SetActive(true);
			m_labelBtnCenter.text = LocText.Text("debrief/button/replay");
			m_labelBtnRight.text = LocText.Text("debrief/button/next");
        }
        else
		{
			m_buttonCenter.gameObject.SetActive(false);
			m_labelBtnRight.text = LocText.Text("debrief/button/replay");
        }
        // All buttons are hidden here; OnAnimationsFinished shows them again.
        LockButtons(true);

		m_wonContainer.gameObject.SetActive(m_data.Won);
		m_lostContainer.gameObject.SetActive(!m_data.Won);
		if (m_data.Won)
		{
            m_wonContainer.Init(m_data, OnAnimationsFinished);
            coinAnimations.Setup(CoinAnimations.Type.Reward, m_data.AmountOfSoftCurrency);
        }
		else
		{
            m_lostContainer.Init(m_data);
            // A loss has no score animation to wait for, so the buttons unlock right away.
            OnAnimationsFinished();
            coinAnimations.Setup(CoinAnimations.Type.ConsolationPrize, m_data.AmountOfSoftCurrency);
        }
	}

	private void OnAnimationsFinished()
	{
		LockButtons(false);
	}

	private void LockButtons(bool lockBtns)
	{
		if (lockBtns)
		{
			m_buttonCenter.gameObject.SetActive(false);
			m_buttonLeft.gameObject.SetActive(false);
			m_buttonRight.gameObject.SetActive(false);
		}
		else
		{
			m_buttonLeft.gameObject.SetActive(true);
			m_buttonRight.gameObject.SetActive(true);
            // The centre replay button is shown only after a win.
            if (m_data.Won)
            {
                m_buttonCenter.gameObject.SetActive(true);
            }
            else
            {
                m_buttonCenter.gameObject.SetActive(false);
            }
        }
	}
}
