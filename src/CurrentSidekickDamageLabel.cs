/*
 * Shows the current sidekick attack value as a localized formatted number.
 */
using UnityEngine;

public class CurrentSidekickDamageLabel : SidekickDamageLabel 
{	
	public override void UpdateText()
	{
		label.text = LocText.Instance.GetFormattedNumber(Sidekicks.GetAttackValue());
	}
}
