/*
 * Payload for a finished level, and the soft-currency bonus computed from it. GetBonus adds a base
 * bonus, reduced after any earlier win, to a tiered combo bonus from balancing. When no ducks were
 * earned, the sum is scaled by the loss multiplier.
 */
using System.Linq;
using System.Collections.Generic;
using Priberen.MobileFramework;
using UnityEngine;

[System.Serializable]
public class FinishGameRequestData : PMFNetRequestData
{
	public int				Level = 0;
	public int				Ducks = 0;
	public int				Score = 0;
	public int				SoftCurrencyReward=0;
	public bool				Won
	{
		get { return(Ducks>0); }
	}

	public int[][]						Combos;
	public Dictionary<string, int>		Metrics = new Dictionary<string, int>();
	public string						MessageCategory = string.Empty;

	public FinishGameRequestData()
	{
	}
	
	public virtual int GetBonus()
	{
		return(GetLevelBonus(Level, Combos));
	}

	private int GetLevelBonus(int level, int[][] combos)
	{
		int bonus = GetLevelBaseBonus(level);
		Dictionary<int, int> bonusValues = GameBalancing.Data.levelBalancing.ComboBonus;

		Dictionary<int, int> allCombos = new Dictionary<int, int>();		
		foreach(var pair in bonusValues)
		{
			allCombos[pair.Key] = 0;
		}

		foreach(var pair in combos)
		{
			allCombos[pair[0]] = pair[1];		
		}

		List<int> keys = allCombos.Keys.ToList();
		keys.Sort();

		int curCombo = 0;
		int multi = 0;
		int comboBonus = 0;
		// Each key in the balancing table opens a tier. Counts for that key, and for any non-table
		// keys after it up to the next table key, are summed and multiplied by the tier's value.
		// Example: table {2:5, 4:10} and combos [[2,1],[3,2],[5,1]] give 5*(1+2) + 10*(0+1) = 25.
		// Keys below the lowest table key are multiplied by 0.
		foreach(var key in keys)
		{
			 
			if(bonusValues.ContainsKey(key))
			{
				comboBonus+=multi*curCombo;
				curCombo = 0;
				multi = bonusValues[key];
			}
			curCombo+=allCombos[key];
		}
		comboBonus+=multi*curCombo;

		float res = bonus+comboBonus;
		
		if (!Won)
		{
			res*=GameBalancing.Data.levelBalancing.LossMultiplier;
		}
		return (int)res;
		
	} 

	private int GetLevelBaseBonus(int level)
	{
		// First calculate the "diminishing playtime reward normalization"
		int timesWon = GameData.Instance.TimesWonPerLevel(level);
		var levelBalancing = GameBalancing.Data.levelBalancing;
		float timesWonDiv = levelBalancing.LevelBonus.playedDiv;
		float gain = levelBalancing.LevelBonus.gain;
		float min = levelBalancing.LevelBonus.min;
		float gainLevelDiv = levelBalancing.LevelBonus.gainLevelDiv;

		// Increase in 10 level steps
		float ret = Mathf.Floor(Mathf.Floor(level / gainLevelDiv) * gain + min);

		// One earlier win or many divides the base by playedDiv just once.
		ret = timesWon > 0 ? Mathf.Floor(ret / timesWonDiv) : ret;

		return (int)ret;
	}
}
