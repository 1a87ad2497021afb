/*
 * Shows the slot for a friend's sidekick. It shows an equip button when no friend sidekick is
 * active. When the active one sleeps, it shows a faded sprite, a sleep animation, a wake-up button
 * with its price, and a cooldown timer. UpdateState rebuilds all of this whenever the sidekick
 * handler changes or the object is enabled, and restarts a coroutine that refreshes the timer fill
 * once per second while the sidekick sleeps. The equip and sidekick buttons both open the friend
 * list for sidekicks.
 */
using UnityEngine;
using System.Collections;

public class UISidekickFriend : MonoBehaviour 
{


	[SerializeField] private UIButton m_buttonEquip;
	[SerializeField] private UIButton m_buttonSidekick;
	[SerializeField] private UISprite m_spriteSidekick;
	[SerializeField] private UIButton m_buttonWakeUp;
	[SerializeField] private UISprite m_spriteSleepTimer;
	[SerializeField] private GameObject m_goSleepAnimation;
	[SerializeField] private UILabel m_labelPrice;
	
	void Start ()
	{
		UpdateState();
		SidekickClientHandler.Instance.OnChanged += UpdateState;
		m_buttonEquip.onClick.Add (new EventDelegate(ButtonEquip_OnClick));
		m_buttonSidekick.onClick.Add (new EventDelegate(ButtonSidekick_OnClick));
		m_buttonWakeUp.onClick.Add (new EventDelegate(ButtonWakeUp_OnClick));
	}

	void OnEnable()
	{
		UpdateState();
	}

	void OnDisable()
	{
		// StopCoroutine by name stops only coroutines started through the string overload, which
		// is why UpdateSleep is started by name.
		StopCoroutine("UpdateSleep");
	}

	void OnDestroy()
	{
		if (SidekickClientHandler.Instance != null)
		{
			SidekickClientHandler.Instance.OnChanged -= UpdateState;
		}
	}

	void ButtonEquip_OnClick ()
	{
		UIFriends.Open(UIFriendItem.FriendlistType.Sidekicks);
	}
	
	void ButtonSidekick_OnClick ()
	{
		UIFriends.Open(UIFriendItem.FriendlistType.Sidekicks);
	}

	void ButtonWakeUp_OnClick()
	{
		SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/Sidekickshop/Sidekick_Friend_Timer");
		SidekickClientHandler.Instance.WakeUpCurrentFriendSidekick();
	}

	void UpdateState()
	{
		bool hasFriendSidekick = SidekickClientHandler.Instance.CurrentFriendActive != null;
		bool isSleeping = hasFriendSidekick ? SidekickClientHandler.Instance.CurrentFriendActive.Sleeping : false;
		m_buttonEquip.gameObject.SetActive(!hasFriendSidekick);
		m_buttonWakeUp.gameObject.SetActive(hasFriendSidekick && isSleeping);
		m_spriteSidekick.color = isSleeping ? new Color(1f, 1f, 1f, 0.5f) : Color.white;
		m_spriteSleepTimer.cachedTransform.parent.gameObject.SetActive(hasFriendSidekick && isSleeping);
		m_goSleepAnimation.SetActive(isSleeping);

		ResponseTrade wakeUpData = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.WakeupTrade;
		// A price of 0 shows no label; otherwise a currency marker precedes the number, so 50 in
		// hard currency gives :hc:50.
		if (wakeUpData.Price == 0)
		{
			m_labelPrice.text = string.Empty;
		}
		else
		{
			m_labelPrice.text = (wakeUpData.Currency == "HardCurrency" ? ":hc:" : ":sc:") + wakeUpData.Price;
		}

		StopCoroutine("UpdateSleep");
		// Unity cannot start a coroutine on an inactive object, so the coroutine is skipped while
		// hidden and OnEnable restarts it later through UpdateState.
		if (isSleeping && enabled && gameObject.activeInHierarchy)
		{
			StartCoroutine("UpdateSleep");
		}
	}

	IEnumerator UpdateSleep()
	{
		while (true)
		{
			// The loop ends only when no friend sidekick is active; waking does not stop it, but
			// the next UpdateState call does.
			if (SidekickClientHandler.Instance.CurrentFriendActive == null)
			{
				break;
			}

			m_spriteSleepTimer.fillAmount = SidekickClientHandler.Instance.CurrentFriendActive.CooldownProgress;
			yield return new WaitForSeconds(1);
		}
	}
}
