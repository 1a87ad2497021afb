/*
 * A network response holding numbered shop slots with their trades, the highest level and
 * currencies. Slots starts as an empty array, so it can be iterated before it is filled.
 */
using UnityEngine;
using System;

using Priberen.MobileFramework;

[Serializable]
public class ResItemShopInfo : PMFNetResponseData
{
    [Serializable]
    public class Slot
    {
        public string TradeId;
        public int SlotId;
        public ResponseTrade Trade;
        public int Active;
        public int UnlockLevel;
	}

    public Slot[] Slots = new Slot[0];

    public int HighestLevel;

    public ResponseCurrencyData Currencies = new ResponseCurrencyData();
}
