/*
 * Drives the sidekick hire button, which is in free mode while an unhandled level-up reward
 * message is in the inbox and in paying mode otherwise. A paying click opens a confirmation popup
 * showing the soft currency price, while a free click buys directly. Every click first disables
 * the button. It is enabled again when the popup is declined, when the purchase returns no
 * sidekick, or when the unlock popup closes. The label is refreshed on each shop update or locale
 * change, while click handlers and banner change only when the mode changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISidekickBuyButton : MonoBehaviour
{
	const string ConfirmTitleLocaKey = "sidekick/confirm/title";
	const string ConfirmDescLocaKey = "sidekick/confirm/description";
	const string ConfirmButtonLocaKey = "sidekick/confirm/button";
	const string ButtonPayingLocaKey = "sidekick/claim/button/buy";
	const string ButtonFreeLocaKey = "sidekick/claim/button/free";

	[SerializeField] private UIButton m_button;
	[SerializeField] private UILabel m_label;

	[SerializeField] private Transform m_trEventBubble;
	[SerializeField] private UILabel m_labelEventText;
	[SerializeField] private CurrentSidekickDamageLabel m_labelCurrentDamage;

	/// <summary>
	/// Starts as NotSet, so the first UpdateValues call always installs the handlers and banner for
	/// whichever mode it picks.
	/// </summary>
	private State currentState = State.NotSet;

	enum State
	{
		NotSet,
		Paying,
		Free
	}

	bool HaveAPendingReward
	{
		get
		{
			// True as soon as any level-up message is a LevelUpMessage not yet handled; an empty
			// list yields false.
			List<ClientMessage> messages = GetRewardMessages();
			foreach (ClientMessage message in messages) {
				if (IsAPendingRewardMessage(message)) {
					return true;
				}
			}
			return false;
		}
	}

	string ConfirmButtonLabel
	{
		get
		{
			ResponseTrade hireData = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.HireTrade;
			// A price of zero or less gives empty text, leaving only the currency icon in the
			// button label.
			string price = CurrencyIcon + GetPriceText(hireData.Price);
			return LocText.Text(ConfirmButtonLocaKey, price);
		}
	}

	string CurrencyIcon
	{
		get
		{
			return HP.Currency.GetCurrencyEmoticon("SoftCurrency");
		}
	}
	
	void Start()
	{
		UpdateValues();
		ClientHandler.Instance.SidekickClient.OnNewSidekickUpdate += SidekickClient_OnNewSidekickUpdate;
		LocText.OnLocaleChanged += UpdateValuesOnLocaleChange;
	}

	void OnDestroy()
	{
		if (ClientHandler.Instance != null) {
			ClientHandler.Instance.SidekickClient.OnNewSidekickUpdate -= SidekickClient_OnNewSidekickUpdate;
		}
		LocText.OnLocaleChanged -= UpdateValuesOnLocaleChange;
	}

	void OpenBuyConfirmationPopUp()
	{
		UIPopup.Open(UIPopup.PopupType.Decision, ConfirmTitleLocaKey, ConfirmDescLocaKey,
			ConfirmButtonLabel, PopupContent.BuySidekick, null, CheckBuyConfirmation);
	}

	void CheckBuyConfirmation(bool accepted)
	{
		// Declining re-enables the button that DisableButton turned off on click.
		if (accepted) BuySidekick();
		else m_button.isEnabled = true;
	}

	void SidekickClient_NewSidekickBought(SidekickClientHandler.Sidekick newSidekick)
	{
		// A null result means nothing was bought, so the button is enabled again and no popup
		// opens.
		if (newSidekick == null) {
			m_button.isEnabled = true;
			return;
		}
		if (OnlineRequestSwitch.UseOnlineRequest) {
			ClearClaimedFreeSidekickMessage();
		}
		PlaySidekickHireSound();
		UIPopupSidekickUnlock.Open(newSidekick, newSidekick.Level <= 1, SidekickPopup_Closed);
	}

	void ClearClaimedFreeSidekickMessage()
	{
		// In paying mode no message is touched; in free mode only the first pending reward message
		// is marked handled per purchase.
		if (currentState != State.Free) return;

		List<ClientMessage> rewardedSidekicks = GetRewardMessages();
		foreach (ClientMessage reward in rewardedSidekicks) {
			if (IsAPendingRewardMessage(reward)) {
				reward.NotifyMessageHandled();
				return;
			}
		}
	}

	void PlaySidekickHireSound()
	{
		SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/Sidekickshop/Sidekick_Hire_Standard_Spawn");
	}

	void SidekickPopup_Closed(SidekickClientHandler.Sidekick sidekick)
	{
		// Once the unlock popup closes, the shop data is refreshed and the damage label
		// recomputed, then the new sidekick is handed to the equip popup.
		ClientHandler.Instance.SidekickClient.RefreshData();
		m_button.isEnabled = true;

		m_labelCurrentDamage.UpdateText();

		UIPopupSidekickEquip.Sidekick = sidekick;
	}

	void SidekickClient_OnNewSidekickUpdate(RsSidekickShopInfo data)
	{
		UpdateValues();
	}

	void UpdateValuesOnLocaleChange(string newLocale)
	{
		UpdateValues();
	}

	void UpdateValues()
	{
		if (HaveAPendingReward) {
			SetFreeState();
		} else {
			SetPayingState();
		}
	}

	List<ClientMessage> GetRewardMessages()
	{
		MessageInbox messageInbox = ClientHandler.Instance.Messaging.Inbox;
		return messageInbox.GetMessages(MessageInbox.MessageType.LevelUp);
	}

	bool IsAPendingRewardMessage(ClientMessage message)
	{
		return message is LevelUpMessage && !message.IsHandled;
	}

	void SetFreeState()
	{
		SetState(State.Free, ButtonFreeLocaKey, BuySidekick, HideBanner);
	}

	void BuySidekick()
	{
		SidekickClientHandler.Instance.BuySidekick(SidekickClient_NewSidekickBought);
	}

	void HideBanner()
	{
		UpdateBannerValues(string.Empty);
	}

	void SetPayingState()
	{
		SetState(State.Paying, ButtonPayingLocaKey, OpenBuyConfirmationPopUp, UpdateBanner);
	}

	void SetState(State state, string labelKey, EventDelegate.Callback OnClickCallback, System.Action BannerSetup)
	{
		m_label.text = LocText.Text(labelKey);
		// The label is set on every call so locale changes apply, but handlers and banner are
		// rebuilt only on a mode change; for example, Paying followed by Paying skips the rebuild.
		if (currentState != state) {
			SetOnclikCallback(OnClickCallback);
			BannerSetup();
			currentState = state;
		}
	}

	void SetOnclikCallback(EventDelegate.Callback Callback)
	{
		// Clearing first keeps handlers from piling up across mode changes, and DisableButton runs
		// before the action so repeat clicks are blocked while it is pending.
		m_button.onClick.Clear();
		m_button.onClick.Add(new EventDelegate(DisableButton));
		m_button.onClick.Add(new EventDelegate(Callback));
	}

	void DisableButton() { m_button.isEnabled = false; }

	void UpdateBanner()
	{
		ResponseTrade hireData = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.HireTrade;
		if (string.IsNullOrEmpty(hireData.Banner))
		{
			HideBanner();
		}
		else
		{
			UpdateBannerValues(LocText.Text(hireData.Banner));
		}
	}

	void UpdateBannerValues(string text)
	{
		// Empty text both hides the bubble and clears its label.
		bool showBanner = !string.IsNullOrEmpty(text);
		m_trEventBubble.gameObject.SetActive(showBanner);
		m_labelEventText.text = text;
	}

	string GetPriceText(int price)
	{
		if (price <= 0) return string.Empty;

		return LocText.Instance.GetFormattedNumber(price);
	}
}
