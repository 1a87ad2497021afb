/*
 * Turns the reward coin animation on and off by polling, every frame, how many additive UI windows
 * are open. Setup passes the reward to the particle system, and UpdateCurrency animates from the
 * player's currency to that amount plus the reward.
 */
using UnityEngine;

namespace CoinAnimations
{
	public class RewardsCoinAnimationSettings : CoinAnimationSettings {

		[SerializeField]
		private AnimationData data;

		enum State
		{
			Active,
			Inactive
		}

		/// <summary>
		/// The field starts as Active, the enum's default. The first Update therefore deactivates
		/// if more than one window is already open.
		/// </summary>
		State systemState;

		bool ThereAreMoreUIWindowsOpened
		{
			get
			{
				return AdditiveUI.GetAllOpenUIs().Count > 1;
			}
		}

	    private void Update()
		{
			if(systemState == State.Active)
			{
				if(ThereAreMoreUIWindowsOpened)
				{
					Deactivate();
				}
			}
			else
			{
				if(!ThereAreMoreUIWindowsOpened)
				{
					Activate();
				}
			}
	    }

		protected override void UpdateCurrency(float playerCurrency)
		{
			coinParticleSystem.UpdateCurrency(playerCurrency, playerCurrency + reward);
		}

		public override void Deactivate()
		{
			base.Deactivate();
			systemState = State.Inactive;
		}

		void Activate()
		{
			coinParticleSystem.CheckToPlayAnimation();
			systemState = State.Active;
		}

		public override void Setup (int reward)
		{
			base.Setup (reward);
			coinParticleSystem.SetUp(reward, data);
		}
	}
}
