/*
 * Shows one real-money offer and runs its purchase. SetValues fills the amount, banner, price,
 * icon and background from a ResponseIAPInfo and keeps it. The buy button, wired in Start, calls
 * Trade on that info. Trade_OnSuccess then picks a popup: cancelled, missing hard currency, or a
 * success or error result whose callback closes the real-money shop.
 */
using System;
using UnityEngine;

public class UIRealmoneyShopItem : MonoBehaviour
{
    [SerializeField]
    private UITexture m_textureIcon;

    [SerializeField]
    private UILabel m_labelAmount;

    [SerializeField]
    private UILabel m_labelDiscount;

    [SerializeField]
    private UILabel m_labelPrice;

    [SerializeField]
    private UIButton m_buttonBuy;

    [SerializeField]
    private UISprite m_spriteBackground;

    [SerializeField]
    private Texture m_txFallbackSoft;

    [SerializeField]
    private Color m_colorBackgroundDefault;

    [SerializeField]
    private Color m_colorBackgroundEvent;

    // private references
    private ResponseTrade m_tradeInfo;

    /// <summary>
    /// Set by SetValues and null until then. While it is null, the buy button does nothing.
    /// </summary>
    private ResponseIAPInfo m_iapInfo;

    /// <summary>
    /// Parses the amount as a whole number and formats it for the locale; if parsing fails, the raw
    /// text is returned. For example, "1000" is formatted but "1k" is shown unchanged.
    /// FormatException, OverflowException and ArgumentNullException all derive from
    /// SystemException, so each falls back to the raw Amount.
    /// </summary>
    private string IAPAmount
    {
        get
        {
            string iapAmount;
            try
            {
                long result = Int64.Parse(m_iapInfo.Amount);
                iapAmount = LocText.Instance.GetFormattedNumber(result);
            }
            catch (SystemException)
            {
                iapAmount = m_iapInfo.Amount;
            }

            return iapAmount;
        }
    }

    private void Start()
    {
        m_buttonBuy.onClick.Add(new EventDelegate(Button_OnClick));
    }

    public void SetValues(ResponseIAPInfo info, bool isEvent)
    {
        m_iapInfo = info;
        SetEventColors(info.EventId);
        m_labelAmount.text = ":sc:" + IAPAmount;
        // Hides the banner label's parent when the banner is null or empty, so no badge shows.
        m_labelDiscount.cachedTransform.parent.gameObject.SetActive(!string.IsNullOrEmpty(info.Banner));
        m_labelDiscount.text = m_iapInfo.Banner;
        m_labelPrice.text = m_iapInfo.SKUInfo.PriceCurrencyCode + " " + m_iapInfo.SKUInfo.Price;
        // The fallback texture stays in place unless the image callback delivers a non-null
        // texture.
        m_textureIcon.mainTexture = m_txFallbackSoft;
        SetImage(info.Image);
    }

    private void SetEventColors(string eventId)
    {
        bool hasEvent = !string.IsNullOrEmpty(eventId);
        m_spriteBackground.color = hasEvent ? m_colorBackgroundEvent : m_colorBackgroundDefault;
    }

    private void SetImage(string url)
    {
        ClientHandler.Instance.AvatarHandler.GetImage(url, delegate (Texture2D texture)
        {
            if (texture != null)
            {
                m_textureIcon.mainTexture = texture;
            }
        });
    }

    private void Button_OnClick()
    {
        if (m_iapInfo != null)
        {
            BlockShop(true);
            m_iapInfo.Trade(Trade_OnSuccess);
        }
    }

    private void BlockShop(bool block)
    {
    }

    private void Trade_OnSuccess(ResponseTrade.TradeResponse success)
    {
        BlockShop(false);

        if (success == ResponseTrade.TradeResponse.Abort)
        {
            UIPopup.OpenGeneric(UIPopup.PopupType.Confirmation, "popup/cancelled/title", "popup/cancelled/text", "popup/cancelled/button", "Icon_Info", null, null);
            return;
        }

        // The prefix is "Success/" for every result except Error. Abort has already returned
        // above.
        string locKey = "shop/realmoneyshop/popup" +
                        (success != ResponseTrade.TradeResponse.Error ? "Success/" : "Error/");
        string message = string.Empty;

        // Only a successful trade gets a message localized with price and amount as arguments.
        // Otherwise the message stays the unlocalized key string.
        if (ResponseTrade.WasSuccess(success))
        {
            var currency = string.Empty;
            var amount = string.Empty;
            if (m_iapInfo != null)
            {
                currency = m_iapInfo.SKUInfo.PriceCurrencyCode + " " + m_iapInfo.SKUInfo.Price;
                amount = ":sc:" + m_iapInfo.Amount;
            }
            message = LocText.Text(locKey + "text", currency, amount);
        }
        else
        {
            message = locKey + "text";
        }

        // Unaffordable shows the missing-currency popup instead of the result popup. Its callback
        // calls UIRealmoneyShop.OpenForMissingCurrency whatever bool it receives.
        if (success == ResponseTrade.TradeResponse.Unaffordable)
        {
            UIPopup.OpenGeneric(
                UIPopup.PopupType.Confirmation,
                "popup/noHardCurrency/title",
                "popup/noHardCurrency/text",
                "popup/noHardCurrency/button",
                "Icon_Info",
                null,
                OpenShopForMissingCurrency);
        }
        else
        {
            // Buy
            SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/General/Ressource_Hard_Buy");
            // The callback closes the MenuRealmoneyShop scene regardless of its bool.
            UIPopup.OpenGeneric(UIPopup.PopupType.Confirmation,
                locKey + "header",
                message,
                locKey + "button",
                ResponseTrade.WasSuccess(success) ? "Icon_Check" : "Icon_Error_Default",
                null,
                CloseShop);
        }
    }

    private void OpenShopForMissingCurrency(bool result)
    {
        UIRealmoneyShop.OpenForMissingCurrency();
    }

    private void CloseShop(bool result)
    {
        AdditiveUI.Close("MenuRealmoneyShop", false);
    }
}
