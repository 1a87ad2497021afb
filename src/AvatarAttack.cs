/*
 * Reads the avatar's base attack damage and score from the "BalanceData" balance file, rounded to
 * whole numbers. The file is parsed on first use and cached in a static field for every later
 * call.
 */
using UnityEngine;


public class AvatarAttack 
{
	private static GameBalancingIO.BalanceData m_rawData = null;
	
	public static int GetAttackValue()
	{
		GameBalancingIO.BalanceData data = getRaw();
		
		return Mathf.RoundToInt(data.Avatar.AttackData.DamageBase);
	}
	
	public static int GetScoreValue()
	{
		GameBalancingIO.BalanceData data = getRaw();
		
		return Mathf.RoundToInt(data.Avatar.AttackData.ScoreBase);
	}
	
	private static GameBalancingIO.BalanceData getRaw()
	{
		if(m_rawData == null)
		{
			m_rawData = GameBalancingIO.ReadRawBalanceData("BalanceData");
		}
		
		return m_rawData;
	}
}
