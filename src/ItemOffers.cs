/*
 * Chooses at most one item offer for a level from balancing data. It tries a weighted free offer
 * first and a random paid offer only when no free one was picked. A chosen ID is reported to
 * BeginGameRequest and then looked up in the trades dictionary passed to the constructor.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemOffers
{
	Dictionary<string, ResponseTrade> trades;
    ItemOfferBalancing balancing;

    public ItemOffers(Dictionary<string, ResponseTrade> trades, ItemOfferBalancing balancing)
    {
        this.trades = trades;
        this.balancing = balancing;
    }


	public ResponseTrade GetOffer(int level)
    {
		string offerID = null;

        if (IsFreeOfferEligible(level))
            offerID = GetFreeOffer(level);

		if (string.IsNullOrEmpty(offerID) && IsPaidOfferEligible(level))
			offerID = GetPaidOffer();

		HasGottenOffer (offerID);

        if (string.IsNullOrEmpty(offerID)) 
            return null;
        else 
            return GetOfferTrade(offerID);
    }

    bool IsFreeOfferEligible(int level)
    {
        // The checks short-circuit, so the dictionary is indexed only after ContainsKey succeeds,
        // and a random number is drawn only for the highest level.
        return level == GameData.Instance.HighestLevel &&  //highest played level only
               balancing.Free.LevelOffers.ContainsKey(level) &&
               UnityEngine.Random.Range(0f,1f) <= balancing.Free.LevelOffers[level].Chance; // chance of this level
    }

    string GetFreeOffer(int level)
    {
        string offer = null;

        var offers = balancing.Free.LevelOffers[level].Items;

        float object_i = 0;
        var p = UnityEngine.Random.Range(0f, 1f);

        // Walks cumulative weights. With items A at 0.2 and B at 0.3, p = 0.35 passes at 0.5 and
        // picks B, while p = 0.7 picks nothing. Weights that sum below 1 leave that gap, and
        // dictionary order decides which item owns which range.
        foreach (var it in offers)
        {
			object_i += it.Value;
            if (p <= object_i)
            {
                offer = it.Key;
                break;
            }
        }

		if (offer==null) 
			return null;

		BeginGameRequest.Instance.SetGotFreeItemOffer (offer);

		return offer;
		
	}

	bool IsPaidOfferEligible(int level)
    {
        // The random draw happens only when GamesWithoutItemOfferMade does not exceed MaxNoOffer.
        // With MaxNoOffer at 3, a count of 4 makes the offer certain.
        return level >= balancing.Paid.MinLevel &&           // minimum level
            GameData.Instance.ConsecutiveGamesWithoutItems >= balancing.Paid.MinNoBuy &&  // minimum amount of games w.o. offer
            (GameData.Instance.GamesWithoutItemOfferMade > balancing.Paid.MaxNoOffer ||
             UnityEngine.Random.Range(0f, 1f) < balancing.Paid.Chance); // maximum of games w.o. offer reached or chance
    }

    string GetPaidOffer()
    {
        var offers = balancing.Paid.Items;
        // The integer Range excludes its upper bound, so each index is equally likely. An empty
        // Items list makes offers[0] throw.
        int p = UnityEngine.Random.Range(0, offers.Count);
        return offers[p];
    }

    public ResponseTrade GetOfferTrade(string offerID)
    {
        if (trades.ContainsKey(offerID))
            return trades[offerID];
        else
            return null;
    }

	void HasGottenOffer(string offer)
	{
		if(!string.IsNullOrEmpty(offer))
			BeginGameRequest.Instance.SetLastItemOfferMade(offer);
	}
}
