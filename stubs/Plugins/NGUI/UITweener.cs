// Stands in for NGUI 3.x (Tasharen Entertainment): UITweener. The tween runs its factor from 0 to 1 (or back)
// over frames after its delay, then reaches its end and disables itself, as NGUI's tweens do.
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public float delay = 0f;
	public float duration = 1f;

	private float mFactor = 0f;
	private float mAmountPerDelta = 1f;
	private bool mStarted = false;
	private float mStartTime = 0f;

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	private void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(mAmountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
		Update();
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = (mAmountPerDelta < 0f) ? 1f : 0f;
	}

	private void Update()
	{
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = Time.time + delay;
		}
		if (Time.time < mStartTime) return;

		mFactor += (duration > 0f) ? mAmountPerDelta * Time.deltaTime / duration : mAmountPerDelta * 1000f;
		if ((duration == 0f) || (mFactor > 1f && mAmountPerDelta > 0f) || (mFactor < 0f && mAmountPerDelta < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			enabled = false;
			mStarted = false;
		}
	}
}
