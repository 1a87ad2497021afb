/*
 * Keeps the current shop and handles buying and returning its slots. UpdateShopData rebuilds
 * CurrentShopData from a server response, pushes its currencies and raises OnNewShopDataHandler.
 * ActivateSlot spends the trade price when the balance in the slot's currency covers it, otherwise
 * it stores the shortfall and reports the trade as unaffordable. DeactivateSlot adds the price
 * back. Both then raise OnNewShopDataHandler and OnSlotChanged in that order. UpdateShopData must
 * run before the slot methods, since they read CurrentShopData.
 */
using System;
using UnityEngine;

public class ShopItemsClient
{
    public delegate void UpdateShopHandler();
    public event UpdateShopHandler OnNewShopDataHandler;

    public event Action<int, bool> OnSlotChanged;

    public ShopClientData CurrentShopData { get; private set; }

    public void ActivateSlot(int slotId)
    {

        ShopClientData.SlotData slot = CurrentShopData.GetSlot( slotId );

		string currencyName = slot.Currency;

        int currencyAmount = ClientHandler.Instance.Currency.GetCurrencyAmount(currencyName);
        // The price comes from the trade, so the slot must be filled, not an empty placeholder.
        int price = slot.ItemTrade.Price;

        // Equal amounts count as affordable: a balance of 40 buys a price of 40.
        bool buyable = currencyAmount >= price;

        if ( buyable )
        {
            ClientHandler.Instance.Currency.SpendCurrency( price );
            slot.Active = true;

            if ( OnNewShopDataHandler != null )
            {
                OnNewShopDataHandler( );
            }

            if ( OnSlotChanged != null )
            {
                OnSlotChanged( slotId, true );
            }
        }
        else
        {
            NotifyUnaffordableItem( slotId );
        }
    }

    private void NotifyUnaffordableItem( int slotID )
    {
        ShopClientData.SlotData itemSlot = CurrentShopData.GetSlot(slotID);
        // Stored before the error notice, which may read it.
        ClientHandler.Instance.LastMissingCurrencyAmount = GetMissingCurrencyAmount( itemSlot );
        ClientErrorHandler.Instance.NotifyUnaffordableTrade( CurrentShopData.GetSlot( slotID ).ItemTrade );
    }

    /// <summary>
    /// Shortfall in the trade's currency: price 40 with a balance of 25 gives 15.
    /// </summary>
    private int GetMissingCurrencyAmount( ShopClientData.SlotData itemSlot )
    {
        int price = itemSlot.ItemTrade.Price;
        int currencyAmount = ClientHandler.Instance.Currency.GetCurrencyAmount(itemSlot.ItemTrade.Currency);
        return price - currencyAmount;
    }

    /// <summary>
    /// Refunds the trade price and clears the flag without checking whether the slot was active.
    /// </summary>
    public void DeactivateSlot( int slotId )
    {
        ShopClientData.SlotData slot = CurrentShopData.GetSlot( slotId );
        
        int price = slot.ItemTrade.Price;
        ClientHandler.Instance.Currency.AddCurrency( price );
        slot.Active = false;

        if ( OnNewShopDataHandler != null )
        {
            OnNewShopDataHandler( );
        }

        if ( OnSlotChanged != null )
        {
            OnSlotChanged( slotId, true );
        }
    }

    public void UpdateShopData( ResItemShopInfo response )
    {
        CurrentShopData = ShopClientData.Create( response );
        ClientHandler.Instance.Currency.PushCurrencyData( response.Currencies );

        if ( OnNewShopDataHandler != null )
        {
            OnNewShopDataHandler( );
        }
    }
}
