/*
 * Plays one clip on an effect object, then hides the effect. It activates the object and uses the
 * given Animation or the first one in its children. It then restarts the clip and, on script,
 * waits the clip's length before stopping the animation and deactivating the object.
 */
using System;
using System.Collections;
using UnityEngine;

public class UnityAnimationPlay {

	public static Animation Play(GameObject effect, String clip, MonoBehaviour script, Animation bufferedAnimation = null)
	{
		effect.SetActive (true);

		Animation ani = bufferedAnimation;
		if (ani == null) {
			ani = effect.GetComponentInChildren<Animation> ();
		}

		if (ani == null) {
			Debug.LogError ("No animation found");
			return null;
		}

		AnimationClip animationClip = ani.GetClip (clip);
		if (animationClip == null) {
			Debug.LogError ("The clip '" + clip + "' doesn't exist.");
			return ani;
		}

		ani.Stop ();
		// Plays the named clip; its length also supplies the wait length.
		ani.Play (clip);

		script.StartCoroutine (waitforAnimationEnd (animationClip.length, ani, () => {
			ani.Stop ();
			effect.SetActive (false);
		}));

		return ani;
	}

	private static IEnumerator waitforAnimationEnd(float clipLength, Animation animation, Action callback) {
		yield return new WaitForSeconds(clipLength);	
		// A clip still playing after its length gets only one extra frame before the callback
		// runs.
		if (animation.isPlaying) {
			yield return null;
		}
		callback();
	}
}
