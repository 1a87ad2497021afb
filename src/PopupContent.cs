/// <summary>
/// The extra content a UIPopup shows besides its texts.
/// </summary>
public enum PopupContent
{
	BuySidekick,
	SidekickEquip,
	ItemOffer
}
