/*
 * Trade offers for energy refills and extra moves, plus item offers keyed by string.
 */
using System;
using System.Collections.Generic; 
using Priberen.MobileFramework;

[Serializable]
public class TradesReponse : PMFNetResponseData
{
    public ResponseTrade FillPlayEnergy = new ResponseTrade();
    public ResponseTrade MoreMovesTrade = new ResponseTrade();
    public Dictionary<string,ResponseTrade> ItemOffers = new Dictionary<string,ResponseTrade>();
}
