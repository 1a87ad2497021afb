// Stands in for 2D Toolkit (Unikron): tk2dBaseSprite, tk2dSprite, tk2dSpriteCollection(Data), tk2dTextMesh,
// tk2dSpriteFromTexture, tk2dSpriteAnimator with tk2dSpriteAnimationClip. Sprites keep the values set on them;
// nothing is drawn. The animator plays its default clip over frames, raising its frame events and then completion.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}

public class tk2dSpriteCollection : MonoBehaviour
{
	public tk2dSpriteCollectionData spriteCollection;
}

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int SortingOrder;

	private tk2dSpriteCollectionData m_collection;

	public string CurrentSpriteName { get; private set; }

	public bool SetSprite(string spriteName)
	{
		CurrentSpriteName = spriteName;
		return true;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		m_collection = newCollection;
		return SetSprite(spriteName);
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
}

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;

	// Builds a sprite from the texture and shows it on the sprite of this object.
	public void ForceBuild()
	{
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null && texture != null) sprite.SetSprite(texture.name);
	}
}

public class tk2dSpriteAnimationFrame
{
	public bool triggerEvent;
	public int eventInt;
}

public class tk2dSpriteAnimationClip
{
	public string name = "";
	public float fps = 30f;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimationClip DefaultClip;

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	private tk2dSpriteAnimationClip mClip;
	private float mTime;
	private int mNextFrame;

	public bool Playing { get { return mClip != null; } }

	public void Play()
	{
		// As 2D Toolkit does, playing without a clip logs and completes at once.
		if (DefaultClip == null)
		{
			Debug.LogWarning("tk2dSpriteAnimator: no clip to play on " + name);
			if (AnimationCompleted != null) AnimationCompleted(this, null);
			return;
		}
		mClip = DefaultClip;
		mTime = 0f;
		mNextFrame = 0;
	}

	private void Update()
	{
		if (mClip == null) return;
		tk2dSpriteAnimationClip clip = mClip;
		mTime += Time.deltaTime;
		int reached = Mathf.Min(clip.frames.Length, (int)(mTime * clip.fps) + 1);
		for (; mNextFrame < reached; ++mNextFrame)
		{
			tk2dSpriteAnimationFrame frame = clip.frames[mNextFrame];
			if (frame != null && frame.triggerEvent && AnimationEventTriggered != null)
				AnimationEventTriggered(this, clip, mNextFrame);
		}
		if (mTime * clip.fps >= clip.frames.Length)
		{
			mClip = null;
			if (AnimationCompleted != null) AnimationCompleted(this, clip);
		}
	}
}
