/*
 * Shows, as a popup during gameplay, the item offer the main game client last received. On Start
 * it parses the offer's item into type and quality, locks input and pauses the logic clock, then
 * hands over to a ShowOffer state driven from Update. That state waits until no menu popup or
 * real-money shop is open, then shows a free or paid popup once. The player's answer leads to a
 * purchase, a trip to the shop or a decline. releaseOffer marks the offer handled and restores
 * input and time; it runs after a decline, or after the purchase callback whatever its result.
 */
using UnityEngine;

public class ItemOffer : MonoBehaviour
{
    [SerializeField] private UIAtlas m_shopItemsAtlas;

    private Items.Type m_item;

    private Items.Quality m_quality;

    /// <summary>
    /// Null when the client has no offer; Show then leaves the state handler without a state.
    /// </summary>
    private ResponseTrade m_offer;

    /// <summary>
    /// States reach this component through Info, which the constructor sets.
    /// </summary>
    private SimpleStateHandler<ItemOffer> m_stateHandler = new SimpleStateHandler<ItemOffer>();

    public ItemOffer()
    {
        m_stateHandler.Info = this;
    }

    private void Start()
    {
        Show();
    }

    private void Update()
    {
        m_stateHandler.Update();
    }

    private void Show()
    {
        // No offer is shown while the game repeater simulator exists or before the client may
        // initialize.
        if (GameRepeaterSimulator.Instance != null)
        {
            return;
        }

        if (!ClientHandler.AllowedToInit)
        {
            return;
        }

        m_item = Items.Type.Empty;
        m_quality = Items.Quality.Common;
        m_offer = ClientHandler.Instance.MainGameClient.LastItemOfferResponse;

        if (m_offer == null)
        {
            return;
        }

        // The offer item is read as "Type_Quality"; for example, "Dodge_Rare" gives
        // Items.Type.Dodge and Items.Quality.Rare. Unknown parts fall back to Empty and Common
        // inside the parsers.
        string[] itemSplit = m_offer.Item.Split('_');
        m_item = Items.GetItemType(itemSplit[0]);
        m_quality = Items.GetItemQuality(itemSplit[1]);

        CoreGameplay.Instance.Input.LockInput = true;
        // Gameplay logic stays frozen while the offer is pending; releaseOffer sets the scale back
        // to 1.
        CoreGameplay.Instance.CustomTime.Logic.TimeScale = 0.0f;

        m_stateHandler.CurrentState = new ShowOffer();
    }

    private void releaseOffer()
    {
        ClientHandler.Instance.MainGameClient.ItemOfferHandled = true;
        CoreGameplay.Instance.Input.LockInput = false;
        CoreGameplay.Instance.CustomTime.Logic.TimeScale = 1.0f;
    }

    private class ShowOffer : SimpleStateHandler<ItemOffer>.State
    {
        private const string BUTTON_TEXT_LOCALIZATION_KEY = "popup/itemoffer/button";

        private const string FREE_ITEM_TITLE_LOCALIZATION_KEY = "popup/itemoffer/header";

        private const string PAID_ITEM_TITLE_LOCALIZATION_KEY = "popup/itemoffer/headerPaid";

        private const string FREE_ITEM_TEXT_LOCALIZATION_KEY = "popup/itemoffer/textFree";

        private const string PAID_ITEM_TEXT_LOCALIZATION_KEY = "popup/itemoffer/textCost";

        /// <summary>
        /// Keeps a state instance from opening the popup more than once.
        /// </summary>
        private bool m_started;

        public ShowOffer()
        {
        }

        public override void Update()
        {
            base.Update();

            if (m_started)
            {
                return;
            }

            // Waits frame by frame while another popup or the shop is open. This also covers the
            // return from the shop opened for missing currency.
            if (AdditiveUI.IsUIOpen("MenuPopup") || AdditiveUI.IsUIOpen("MenuRealmoneyShop"))
            {
                return;
            }

            m_started = true;

            showPopup();
        }

        private void showPopup()
        {
            string itemCostAsString = GetItemCostAsString();

            // A price of zero gives a one-button Blank popup with the free texts. Any other price
            // gives a YesNo popup with the cost texts.
            bool isFreeItem = Info.m_offer.Price == 0;

            UIPopup.PopupType popupType = isFreeItem ? UIPopup.PopupType.Blank : UIPopup.PopupType.YesNo;

            string popUpTitleLocalizationKey = isFreeItem ? FREE_ITEM_TITLE_LOCALIZATION_KEY : PAID_ITEM_TITLE_LOCALIZATION_KEY;

            string message = isFreeItem ? GetFreeItemPopUpText() : GetPaidItemPopUpText(itemCostAsString);

            string button1Title = LocText.Text(BUTTON_TEXT_LOCALIZATION_KEY, itemCostAsString);

            UIPopup.Open(popupType,
                popUpTitleLocalizationKey,
                message,
                button1Title,
                PopupContent.ItemOffer,
                null,
                Result,
                Items.GetItemSpriteName(Info.m_item, Info.m_quality, Info.m_shopItemsAtlas),
                Info.m_offer.Price.ToString());
        }

        /// <summary>
        /// Empty for free offers; otherwise the price formatted in the offer's currency.
        /// </summary>
        private string GetItemCostAsString()
        {
            string itemCostAsString = string.Empty;
            if (Info.m_offer.Price > 0)
            {
                itemCostAsString = HP.Currency.Format(Info.m_offer.Currency, Info.m_offer.Price);
            }
            return itemCostAsString;
        }

        private string GetFreeItemPopUpText()
        {
            string locKey = FREE_ITEM_TEXT_LOCALIZATION_KEY;
            
            string itemLocText = LocText.Text("item/" + GetItemID());
            return LocText.Text(locKey, itemLocText);
        }

        private string GetPaidItemPopUpText(string cost)
        {
            string locKey = PAID_ITEM_TEXT_LOCALIZATION_KEY;

            string itemNameLocText = LocText.Text("item/name/" + GetItemID());
            // The cost and the item name fill the third and fourth format slots; the first two get
            // empty strings.
            return LocText.Text(locKey, string.Empty, string.Empty, cost, itemNameLocText);
        }

        private string GetItemID()
        {
            return Info.m_item.ToString() + "_" + Info.m_quality.ToString();
        }

        private void Result(bool yes)
        {
            if (yes)
            {
                // Affordability is checked locally before the trade is sent. The callback's
                // success flag decides whether the item is granted.
                if (ClientHandler.Instance.Store.CanUserAfford(Info.m_offer))
                {
                    ClientHandler.Instance.MainGameClient.AcceptOffer(Info.m_offer, (success) =>
                    {
                        if (success)
                        {
                            // The item is added mid-level through ItemsHandler, which starts it
                            // and raises its activation event.
                            ItemsHandler.Instance.AddItem(Info.m_item, Info.m_quality);
                        }
                        Info.releaseOffer();
                    });
                }
                else
                {
                    // A fresh ShowOffer replaces this state, so the popup reopens once the shop
                    // closes. Until then the offer stays pending, with input locked and time
                    // paused.
                    OpenMissingCurrencyShop(Info.m_offer);

                    Handler.CurrentState = new ShowOffer();
                }
            }
            else
            {
                Info.releaseOffer();
            }
        }

        private void OpenMissingCurrencyShop(ResponseTrade trade)
        {
            ClientHandler.Instance.LastMissingCurrencyAmount = GetMissingCurrencyAmount(trade);
            UIRealmoneyShop.OpenForMissingCurrency();
        }

        /// <summary>
        /// Shortfall in the offer's currency; for example, a price of 50 with 30 held gives 20.
        /// </summary>
        private int GetMissingCurrencyAmount(ResponseTrade trade)
        {
            int costsAmount = trade.Price;
            int currentCurrencyAmount = ClientHandler.Instance.Currency.GetCurrencyAmount(trade.Currency);

            return costsAmount - currentCurrencyAmount;
        }
    }
}
