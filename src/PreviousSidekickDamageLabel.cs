/*
 * Shows the damage for the previous number of sidekicks as a localized formatted number.
 */
using UnityEngine;

public class PreviousSidekickDamageLabel : SidekickDamageLabel 
{	
	public override void UpdateText()
	{
		label.text = LocText.Instance.GetFormattedNumber(Sidekicks.GetDamageForPreviousNumberOfSidekicks());
	}
}
