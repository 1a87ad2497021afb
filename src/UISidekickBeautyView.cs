/*
 * Shows the active sidekick sprite for the player or a friend, chosen by m_owner, or a
 * random-sidekick sprite when none is set. The view refreshes in Start and on every
 * SidekickClientHandler.OnChanged event, and unsubscribes in OnDestroy. The optional button opens
 * the equip decision popup.
 */
using UnityEngine;

public class UISidekickBeautyView : MonoBehaviour
{
    private const string RANDOM_SIDEKICK_SPRITE = "Sidekick_Random";

    public enum Owner
    {
        Self,
        Friend
    }

    [SerializeField]
    private Owner m_owner;

    [SerializeField]
    private UISprite m_spriteSidekick;

    [SerializeField]
    private UIButton m_buttonSidekick;

    private void Start()
    {
        UpdateValues();
        if (m_buttonSidekick != null)
        {
            m_buttonSidekick.onClick.Add(new EventDelegate(ButtonSidekick_OnClick));
        }

        SidekickClientHandler.Instance.OnChanged += SidekickClient_OnNewSidekickUpdate;
    }

    private void OnDestroy()
    {
        if (SidekickClientHandler.Instance != null)
        {
            SidekickClientHandler.Instance.OnChanged -= SidekickClient_OnNewSidekickUpdate;
        }
    }

    private void SidekickClient_OnNewSidekickUpdate()
    {
        UpdateValues();
    }

    /// <summary>
    /// A click is ignored when the handler exists but has no active sidekick. Otherwise the
    /// player's own CurrentActive, even when m_owner is Friend, is handed to the equip popup
    /// through its static field before the popup opens.
    /// </summary>
    private void ButtonSidekick_OnClick()
    {
        if (SidekickClientHandler.Instance != null)
        {
            if (SidekickClientHandler.Instance.CurrentActive == null)
            {
                return;
            }
        }

        UIPopupSidekickEquip.Sidekick = SidekickClientHandler.Instance.CurrentActive;
        UIPopup.Open(UIPopup.PopupType.Decision, string.Empty, string.Empty, "shop/sidekickshop/popup/equip", PopupContent.SidekickEquip, null, null);
    }

    /// <summary>
    /// Reads CurrentActive for Self and CurrentFriendActive for Friend. A null result falls back to
    /// the Sidekick_Random sprite.
    /// </summary>
    private void UpdateValues()
    {
        // check current sidekick
        SidekickClientHandler.Sidekick sidekick = null;
        bool hasSidekick = false;

        if (m_owner == Owner.Self)
        {
            sidekick = SidekickClientHandler.Instance.CurrentActive;
        }
        else
        {
            sidekick = SidekickClientHandler.Instance.CurrentFriendActive;
        }

        hasSidekick = (sidekick != null);

        if (hasSidekick)
        {
            m_spriteSidekick.spriteName = sidekick.SpriteName;
        }
        else
        {
             m_spriteSidekick.spriteName = RANDOM_SIDEKICK_SPRITE;
        }
    }
}
