/*
 * Server item-offer state: balancing, two game counters and received offers, with the list preset
 * empty.
 */
using System.Collections.Generic;
using Priberen.MobileFramework;

public class ItemOffersResponse: PMFNetResponseData
{
	public ItemOfferBalancing			balancing;

	public int							consecutiveGamesWithoutItems;
	public int							gamesWithoutItemOfferMade;
	public List<string>					gotItemOffers = new List<string>();
}
