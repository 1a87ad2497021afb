/*
 * Serializable item-offer balancing. A free group maps level numbers to offers, each with a chance
 * and per-item float values. A paid group holds a minimum level, items, two integer settings and a
 * chance.
 */
using System;
using Priberen.MobileFramework;
using System.Collections.Generic;

[Serializable]
public class ItemOfferBalancing: PMFNetResponseData
{
	public ItemOfferFreeGroup Free;
	public ItemOfferPaidGroup Paid;
}

[Serializable]
public class ItemOfferFreeGroup: PMFNetResponseData
{
	public Dictionary<int, LevelOffer> LevelOffers;
}

[Serializable]
public class LevelOffer
{
	public float Chance;
	public Dictionary<string, float> Items;
}

[Serializable]
public class ItemOfferPaidGroup: PMFNetResponseData
{
	public int MinLevel;
	public List<string> Items;
	public int MinNoBuy;
	public int MaxNoOffer;
	public float Chance;
}
