/*
 * Mutable client-side copy of player state: currency, energy, offers, progress, sidekicks,
 * per-level data and messages. ResetValues returns it to a baseline. It takes energy and messages
 * from GameData's server values and sizes the per-level win array from balancing, so both must be
 * available when it runs. The message lookups scan the messages list in order and return the first
 * match or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalChangesObject
{
	public int									softCurrency;
	public int									playEnergy;
	public int									timeUntilRecharge = -1;
	public int									lastRefillTimestamp;
	public int									consecutiveGamesWithoutItems;
	public int									gamesWithoutItemOfferMade;
	public int									lastGameStartedWithItemsTimestamp;
	public int									highestLevel;
	public int									currentChallengeProgress;
	public string								activeSidekick;
	public int									lastActiveSidekickChangeTimestamp;
	public ExperienceInfo						exprienceData = new ExperienceInfo();
	public List<string>							gotItemOffers = new List<string>();
	public List<int>							beginGameTimestamp = new List<int>();
	public List<int>							wonGameTimestamp = new List<int>();
	public List<int>							energyReceivedTimestamp = new List<int>();
	public List<int>							energyReceivedAmount = new List<int>();
	public int									lastGameStartedTimestamp;
	/// <summary>
	/// Stays empty until ResetValues allocates it.
	/// </summary>
	public int[]								timesWonPerLevel = new int[0];
	public Dictionary<int, RsSaveGame.LevelData>levels = new Dictionary<int, RsSaveGame.LevelData>();
	public List<RsSidekickShopInfo.Sidekick>	sidekicks = new List<RsSidekickShopInfo.Sidekick>();
	public List<ResponseMessage>				messages = new List<ResponseMessage>();

	public void ResetValues()
	{
		softCurrency = 0;
		// Energy is seeded from the server's energy data, not zeroed like the other counters.
		playEnergy = GameData.Instance.ServerPlayEnergyData.PlayEnergy;
		timeUntilRecharge = GameData.Instance.ServerPlayEnergyData.TimeUntilRecharge;
		lastRefillTimestamp = 0;
		ClearEnergyLists();
		exprienceData.Experience = 0;
		exprienceData.Level = 0;
		exprienceData.ExperienceNextLevel = 0;
		exprienceData.ExperienceCurrentLevel = 0;
		gotItemOffers.Clear();
		consecutiveGamesWithoutItems = 0;
		gamesWithoutItemOfferMade = 0;
		lastGameStartedWithItemsTimestamp = 0;
		highestLevel = 0;
		// Allocates MaxLevel zeroed counters, discarding every previous win count.
		timesWonPerLevel = new int[GameBalancing.Data.levelBalancing.MaxLevel];
		levels.Clear();
		currentChallengeProgress = 0;
		activeSidekick = null;
		lastActiveSidekickChangeTimestamp = 0;
		sidekicks.Clear();
		lastGameStartedTimestamp = 0;
		// Unlike the other lists, messages is reassigned to GameData's list rather than cleared.
		messages = GameData.Instance.ServerMessages;
	}
	
	public void LogMessages(string tag)
	{
		// Builds a single Unity console entry: the tag in orange, then one id/category line per
		// message in magenta.
		string ret = "<color=orange>"+tag+"</color>";
		ret+="\n<color=magenta>";
		foreach(ResponseMessage resMesg in messages)
		{
			ret+="id: "+resMesg.MessageId+", category: "+resMesg.Category+", \n";
		}
		ret+="</color>";
		Debug.Log(ret);
	}
	
	public ResponseMessage GetMessageFromCategory(string category)
	{
		foreach(ResponseMessage mesg in messages)
		{
			// The first message with a matching category is returned; later messages with the same
			// category are never reached.
			if(mesg.Category.Equals(category))
			{
				return mesg;
			}
		}
		return null;
	}
	
	public ResponseMessage GetMessageFromId(string id)
	{
		foreach(ResponseMessage mesg in messages)
		{
			if(mesg.MessageId.Equals(id))
			{
				return mesg;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Clears the game-start, win and energy-received lists together; ResetValues also calls it.
	/// </summary>
	public void ClearEnergyLists()
	{
		beginGameTimestamp.Clear();
		wonGameTimestamp.Clear();
		energyReceivedTimestamp.Clear();
		energyReceivedAmount.Clear();
	}
}
