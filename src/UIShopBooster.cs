/*
 * One item-shop booster slot, bound by m_iSlotID to ShopClient's current data. UpdateValues runs
 * on enable and on each new-shop-data event. It shows the item sprite and either a check mark or a
 * plus sign, and shrinks and disables the slot while it is locked. A click toggles the slot
 * through ShopClient and fills the tooltip and price.
 */
using UnityEngine;

public class UIShopBooster : MonoBehaviour
{
    [SerializeField]
    private int m_iSlotID;
    [SerializeField]
    private UIButton m_button;
    [SerializeField]
    private UISprite m_spriteCheck;
    [SerializeField]
    private UISprite m_spriteItem;
    [SerializeField]
    private UISprite m_spritePlus;
    [SerializeField]
    private UILabel m_labelTooltip;

    [SerializeField]
    private UISprite m_spriteCurrency;

    [SerializeField]
    private UILabel m_labelCurrency;

    /// <summary>
    /// Holds "ItemType_ItemQuality", which builds the tooltip key "item/..." on click.
    /// </summary>
    private string boosterName;
    private string currency;
    private int price;

    private void Awake()
    {
        // These start empty and are filled only once a click calls SetUpPrice.
        m_spriteCurrency.spriteName = string.Empty;
        m_labelCurrency.text = string.Empty;
    }

    private void Start()
    {
        m_button.onClick.Add(new EventDelegate(Button_OnClick));
        // The handler is removed again in OnDestroy, which skips removal when
        // ClientHandler.Instance is already null.
        ClientHandler.Instance.ShopClient.OnNewShopDataHandler += UpdateValues;
    }

    private void OnEnable()
    {
        UpdateValues();
    }

    private void OnDestroy()
    {
        if (ClientHandler.Instance != null)
        {
            ClientHandler.Instance.ShopClient.OnNewShopDataHandler -= UpdateValues;
        }
    }

    private void Button_OnClick()
    {
        m_labelTooltip.text = LocText.Text("item/" + boosterName);
        SetUpPrice();

        // The slot's state before the click decides the action. An active slot is deactivated with
        // the sell sound, and an inactive one is activated with the buy sound.
        if (ClientHandler.Instance.ShopClient.CurrentShopData.GetSlot(m_iSlotID).Active)
        {
            SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/Itemshop/Item_Sell");
            ClientHandler.Instance.ShopClient.DeactivateSlot(m_iSlotID);
        }
        else
        {
            SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/Itemshop/Item_Buy");
            ClientHandler.Instance.ShopClient.ActivateSlot(m_iSlotID);
        }
    }

    private void SetUpPrice()
    {
        // A price of zero or less counts as free: the label is blanked and the currency sprite
        // hidden. The sprite name is still set either way.
        var isFree = price <= 0;
        m_labelCurrency.text = !isFree ? LocText.Instance.GetFormattedNumber(price) : string.Empty;
        m_spriteCurrency.cachedGameObject.SetActive(!isFree);
        m_spriteCurrency.spriteName = HP.Currency.GetSpriteName(currency);
    }

    private void UpdateValues()
    {
        ShopClientData shopData = ClientHandler.Instance.ShopClient.CurrentShopData;
        var slotData = shopData.GetSlot(m_iSlotID);

        currency = slotData.Currency;
        price = slotData.Price;

        // check if you are already on the level where you unlock this item
        bool isLocked = price <= 0 || slotData.UnlockLevel > ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel;

        m_spriteCheck.spriteName = slotData.Active ? "Icon_Check" : string.Empty;
        m_spritePlus.gameObject.SetActive(!slotData.Active);

        // This local first holds the tooltip key, which is copied to the field. It is then reused
        // for the atlas sprite name.
        string boosterName = slotData.ItemType + "_" + slotData.ItemQuality;
        this.boosterName = boosterName;
        boosterName = Items.GetItemSpriteName(slotData.ItemType, slotData.ItemQuality, m_spriteItem.atlas);
        m_spriteItem.cachedGameObject.SetActive(!isLocked);
        m_spriteItem.spriteName = boosterName;

        if (isLocked)
        {
            HideButton();
        }
        else
        {
            ShowButton();
        }

        m_button.collider.enabled = !isLocked;
    }

    void HideButton()
    {
        transform.localScale = Vector3.zero;
    }

    void ShowButton()
    {
        transform.localScale = Vector3.one;
    }
}
