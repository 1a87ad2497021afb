/*
 * Builds every sidekick cage on the world map and keeps the one that is ready to claim.
 * ClaimPending blocks map input and starts that claim. The claimed sidekick then opens the unlock
 * popup, and input is unblocked when the popup reports back.
 */
using System.Collections.Generic;

namespace WorldMap
{
	public class RewardManager
	{
		private bool claimingAReward = false;
		private Reward pendingClaim = null;

		public bool IsRewardBeingClaimed
		{
			get	{return claimingAReward;}
		}

		public RewardManager(List<WorldmapLevel> levels)
		{
			RewardsBuilder r = new RewardsBuilder(levels, SetPendingClaim);
			r.Build();
		}

		private void SetPendingClaim(Reward pendingReward)
		{
			// If several rewards report ready while building, the last one reported is kept.
			pendingClaim = pendingReward;
		}

		public void ClaimPending()
		{
			// With nothing pending, input stays unblocked and IsRewardBeingClaimed stays false.
			if (pendingClaim != null)
			{
				SetClaimingState();
				pendingClaim.Claim(ShowReward);
			}
		}

		private void SetClaimingState()
		{
			claimingAReward = true;
			UIMainHandler.BlockWorldmapInput(true);
		}

		private void ShowReward(SidekickClientHandler.Sidekick s)
		{
			UIPopupSidekickUnlock.Open(s, true, SetClaimedState);
		}

		private void SetClaimedState(SidekickClientHandler.Sidekick s)
		{
			claimingAReward = false;
			UIMainHandler.BlockWorldmapInput(false);
		}
	}
}
