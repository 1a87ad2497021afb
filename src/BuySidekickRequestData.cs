/*
 * Request payload naming the sidekick being bought and whether the purchase costs nothing.
 */
using System;
using Priberen.MobileFramework;

[Serializable]
public class BuySidekickRequestData : PMFNetRequestData
{
	public string boughtSidekick;
    public bool isFree;

	public BuySidekickRequestData(string boughtSidekick, bool isFree)
	{
		this.boughtSidekick = boughtSidekick;
        this.isFree = isFree;
	}
}
