/*
 * Fills one grid cell for a sidekick through UpdateValues(sidekick), and refreshes it on sidekick
 * handler changes and locale changes. Owned sidekicks use the default atlas, show a check when
 * active and become clickable. Other sidekicks use the desaturated atlas and show no check.
 * Clicking opens an equip decision popup, and accepting asks the handler to activate the sidekick.
 */
using UnityEngine;

public class UISidekickItem : MonoBehaviour 
{
	public Sidekicks.Type SidekickType;

	[SerializeField] private UIButton m_button;
	[SerializeField] private UILabel m_labelName;
	[SerializeField] private UISprite m_spriteCheck;
	[SerializeField] private UISprite m_spriteBackground;
	[SerializeField] private UISprite m_spriteSidekick;
	[SerializeField] private UIAtlas m_atlasDefault;
	[SerializeField] private UIAtlas m_atlasDesaturated;

	SidekickClientHandler.Sidekick sidekick;

	void Start ()
	{
		SidekickClientHandler.Instance.OnChanged += SidekickClient_OnNewSidekickUpdate;
		LocText.OnLocaleChanged += LocText_OnLocaleChanged;
	}

	void OnDestroy ()
	{
		if (SidekickClientHandler.Instance != null)
		{
			SidekickClientHandler.Instance.OnChanged -= SidekickClient_OnNewSidekickUpdate;
		}
		LocText.OnLocaleChanged -= LocText_OnLocaleChanged;
	}

	void LocText_OnLocaleChanged (string obj)
	{
		if (sidekick != null)
		{
			UpdateValues();
		}
	}

	void Button_OnClick ()
	{
		UIPopupSidekickEquip.Sidekick = sidekick;
		UIPopup.Open(UIPopup.PopupType.Decision, string.Empty, string.Empty, "shop/sidekickshop/popup/equip", PopupContent.SidekickEquip, null, Sidekick_OnEquip);
	}

	void Sidekick_OnEquip (bool val)
	{
		if (val)
		{
			SidekickClientHandler.Instance.Activate(sidekick.ID);
			m_spriteCheck.spriteName = "Icon_LoadingCircle";
			UpdateValues();
		}
	}
	
	void SidekickClient_OnNewSidekickUpdate ()
	{
		// Re-fetches the sidekick by ID to pick up new server data; this reads sidekick.ID, so the
		// cell must have been given a sidekick before the first change event.
		sidekick = SidekickClientHandler.Instance.GetSidekick(sidekick.ID);
		UpdateValues();
	}

	public void UpdateValues(SidekickClientHandler.Sidekick sidekick)
	{
		this.sidekick = sidekick;
		UpdateValues();
	}

	void UpdateValues()
	{
		if (sidekick != null && sidekick.Owned)
		{
			EnableClickEvent();
			m_spriteCheck.spriteName = "Icon_Check";
			m_spriteCheck.cachedGameObject.SetActive(sidekick.Active);
			UpdateSidekickValues(m_atlasDefault);
		}
		else
		{
			m_spriteCheck.cachedGameObject.SetActive(false);
			UpdateSidekickValues(m_atlasDesaturated);
		}
	}

	void UpdateSidekickValues(UIAtlas atlas)
	{
		m_spriteBackground.atlas = atlas;
		m_spriteSidekick.atlas = atlas;

		if (sidekick != null)
		{
			m_labelName.text = sidekick.Name;
			m_spriteBackground.spriteName = sidekick.BackgroundSpriteName;
			m_spriteSidekick.spriteName = sidekick.SpriteName; 
		}
	}

	private void EnableClickEvent()
	{
		// Checking for an empty list means repeated updates add the click handler and enable the
		// animation only once, and nothing here removes them again.
		if(m_button.onClick.Count == 0)
		{
			m_button.onClick.Add(new EventDelegate(Button_OnClick));
			UIPlayAnimation playAnimation = this.gameObject.GetComponent<UIPlayAnimation>();
			if(playAnimation != null) playAnimation.enabled = true;
		}
	}
}
