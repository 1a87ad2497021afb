/*
 * Shows a sidekick locked in a cage on a world-map level slot and plays the sequence that frees
 * it. SetUp places the cage and picks its state from the last claimed level. A claimed reward
 * shows the broken cage. A reward unlocked by the latest level is marked ready. Claim waits, then
 * plays the destroy animation. Its event swaps in the broken cage, and its completion saves the
 * claimed level and unlocks the sidekick. After a further delay, the sidekick is handed to the
 * caller's callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace WorldMap
{
	public class Reward : MonoBehaviour
	{
		[SerializeField] private tk2dSprite sidekick = null;
		[SerializeField] private GameObject cage = null;
		[SerializeField] private tk2dSprite cageDestroyed = null;
		[SerializeField] private tk2dSpriteAnimator destroyAnimation = null;
		[SerializeField] private float delayToStartAnim = 1.5f;
		[SerializeField] private float firstSidekickDelayToStartAnim = 5f;
		[SerializeField] private float delayAfterAnim = 1f;
		
		private ShopSidekick sidekickData = null;
		private bool readyToBeClaimed = false;
		private Action<SidekickClientHandler.Sidekick> ClaimedCallback = null;

		public bool IsReadyToBeClaimed 
		{
			get {return readyToBeClaimed;}
		}

		/// <summary>
		/// Holds only when the highest unlocked level is exactly one past UnlockLevel; e.g.
		/// UnlockLevel 3 needs HighestUnlockedLevel 4, and 5 would give false.
		/// </summary>
		private bool WasUnlockedInLastLevel
		{
			get
			{
				int last = ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel;
				return last == ( sidekickData.UnlockLevel + 1);
			}
		}

		public void SetUp(ShopSidekick data, Transform slot, int lastLevelClaimed)
		{
			sidekickData = data;
			transform.SetParent(slot, false);
			sidekick.SetSprite(data.SidekickId);
			SetUpState(lastLevelClaimed);
		}
		private void SetUpState(int lastLevelClaimed)
		{
			// The claimed check comes first, so an already claimed reward is never marked ready
			// even when it matches the last unlocked level.
			if (WasClaimed(lastLevelClaimed))
			{
				SetCageDestroyed();
			}
			else if (WasUnlockedInLastLevel)
			{
				readyToBeClaimed = true;
			}
		}

		private bool WasClaimed(int lastLevelClaimed)
		{
			// E.g. lastLevelClaimed 3 counts rewards with UnlockLevel 1 to 3 as claimed.
			return lastLevelClaimed >= sidekickData.UnlockLevel;
		}

		private void SetCageDestroyed()
		{
			cage.SetActive(false);
			cageDestroyed.gameObject.SetActive(true);
		}

		public void Claim(Action<SidekickClientHandler.Sidekick> ClaimedCallback)
		{
			this.ClaimedCallback = ClaimedCallback;
			int unlockedSidekicks = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.PlayerSidekicks.Length;
			// A player with no sidekicks yet gets the longer first-sidekick delay (5 s by default
			// instead of 1.5 s).
			bool isFirstSidekik = unlockedSidekicks == 0;
			float startAnimationDelay = isFirstSidekik ? firstSidekickDelayToStartAnim : delayToStartAnim;
			StartCoroutine(Claim(startAnimationDelay));
		}

		private IEnumerator Claim(float delayToStart)
		{
			yield return new WaitForSeconds(delayToStart);

			// Handlers are set before Play so this play's event and completion reach DestroyCage
			// and EndClaiming.
			destroyAnimation.AnimationEventTriggered = DestroyCage;
			destroyAnimation.AnimationCompleted = EndClaiming;
			destroyAnimation.gameObject.SetActive(true);
			destroyAnimation.Play();
		}

		private void DestroyCage(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip, int value)
		{
			SetCageDestroyed();
		}

		private void EndClaiming(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
		{
			destroyAnimation.gameObject.SetActive(false);
			// RewardsBuilder reads this key back as lastLevelClaimed, so on the next build this
			// cage shows destroyed and is not offered again.
			PlayerPrefs.SetInt("RewardedLevel", sidekickData.UnlockLevel);
			SidekickClientHandler.Instance.Unlock(sidekickData.SidekickId);
			StartCoroutine(NotifiyClaimedSidekick());
		}

		private IEnumerator NotifiyClaimedSidekick()
		{
			// With no callback, nothing runs after the unlock, not even the delay.
			if (ClaimedCallback != null)
			{
				SidekickClientHandler.Sidekick sidekick = SidekickClientHandler.Instance.GetSidekick(sidekickData.SidekickId);
				yield return new WaitForSeconds(delayAfterAnim);
				ClaimedCallback(sidekick);
			}	
		}
	}
}
