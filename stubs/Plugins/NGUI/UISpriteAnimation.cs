// Stands in for NGUI 3.x (Tasharen Entertainment): UISpriteAnimation, which shows the sprites of its UISprite's atlas
// whose names start with namePrefix, one after another at framesPerSecond; without loop it stops after the last one
// (at once when the atlas has no such sprites).
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	private readonly List<string> mSpriteNames = new List<string>();
	private UISprite mSprite;
	private float mDelta;
	private int mIndex;
	private bool mActive = true;

	public bool isPlaying { get { return mActive; } }

	private void Start()
	{
		mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite != null && mSprite.atlas != null)
			foreach (UISpriteData data in mSprite.atlas.spriteList)
				if (data.name.StartsWith(namePrefix)) mSpriteNames.Add(data.name);
		mSpriteNames.Sort();
	}

	private void Update()
	{
		if (!mActive || framesPerSecond <= 0) return;
		if (mSpriteNames.Count == 0) { mActive = loop; return; }
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mActive && mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count)
			{
				mIndex = 0;
				mActive = loop;
			}
			if (mActive) mSprite.spriteName = mSpriteNames[mIndex];
		}
	}

	public void Play() { mActive = true; }

	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[0];
	}
}
