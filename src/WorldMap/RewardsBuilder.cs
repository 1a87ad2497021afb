/*
 * Creates the world-map cage rewards from the shop's sidekick list. It loads the cage prefab, the
 * sidekicks and the last claimed level, which defaults to 0 when nothing is saved. It then
 * instantiates one Reward for each sidekick with a positive unlock level and a known type, under
 * that level's reward slot. Each reward that is ready after setup is passed to the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WorldMap
{
	public class RewardsBuilder
	{
		private const string RewardsPath = "MenuWorldmap/SidekickCage";

		private Action<Reward> ClaimingCallback = null;
		private List<WorldmapLevel> levels = null;
		private Reward prefab = null;
		private ShopSidekick[] sidekicks = null;
		private int lastLevelClaimed;

		public RewardsBuilder(List<WorldmapLevel> levels, Action<Reward> ClaimingCallback)
		{
			this.levels = levels;
			this.ClaimingCallback = ClaimingCallback;	
		}

		public void Build()
		{
			SetUpBuilder();

			foreach(ShopSidekick sidekick in sidekicks)
			{
				if (RewardShouldBeCreated(sidekick))
				{
					SetUpRewardForLevel(sidekick);
				}
			}
		}

		private void SetUpBuilder()
		{
			prefab = Resources.Load<Reward>(RewardsPath);
			sidekicks = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.ShopSidekicks;
			lastLevelClaimed = PlayerPrefs.GetInt("RewardedLevel", 0);
		}

		private bool RewardShouldBeCreated(ShopSidekick s)
		{
			// An UnlockLevel of 0 or less gets no cage, which also keeps the index on levels from
			// going negative.
			return s.UnlockLevel > 0 && Sidekicks.IsAKnownType(s.SidekickId);
		}

		private void SetUpRewardForLevel(ShopSidekick s)
		{
			Reward r = UnityEngine.Object.Instantiate(prefab) as Reward;
			// UnlockLevel is 1-based: UnlockLevel 1 uses levels[0], so levels needs at least
			// UnlockLevel entries.
			WorldmapLevel level = levels[s.UnlockLevel - 1];
			Transform slot = level.RewardSlot;
			r.SetUp(s, slot, lastLevelClaimed);
			CheckRewardState(r);
		}

		private void CheckRewardState(Reward r)
		{
			// Readiness is decided inside SetUp, so this check only holds after SetUp has run.
			if (r.IsReadyToBeClaimed && ClaimingCallback != null)
			{
				ClaimingCallback(r);
			}
		}
	}
}
