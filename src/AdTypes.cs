using System;

/// <summary>
/// The kinds of ad; a provider may serve several at once. The name is what the server is sent.
/// </summary>
[Flags]
public enum AdTypes
{
	Interstitial = 1,
	Video = 2,
	Offerwall = 4
}
