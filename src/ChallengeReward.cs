/// <summary>
/// The soft currency a finished daily challenge pays before its difficulty multiplier.
/// </summary>
[System.Serializable]
public class ChallengeReward
{
	public int SoftCurrency;
}
