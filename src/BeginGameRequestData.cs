using System.Collections.Generic;
using Priberen.MobileFramework;

/// <summary>
/// "beginGame": the level, the bought item slots the game uses and the item offers made for it.
/// </summary>
[System.Serializable]
public class BeginGameRequestData : PMFNetRequestData
{
	public int Level;
	public List<int> SelectedSlots = new List<int>();
	public string GotFreeItemOffer;
	public string LastItemOfferMade;
}
