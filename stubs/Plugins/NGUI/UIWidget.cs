// Stands in for NGUI 3.x (Tasharen Entertainment): UIWidget and the widgets UILabel, UISprite, UITexture.
// Widgets keep the values set on them; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public delegate void OnDimensionsChanged();

	public OnDimensionsChanged onChange;

	private Color mColor = Color.white;
	private int mWidth = 100;
	private bool mChanged = true;

	public Color color { get { return mColor; } set { mColor = value; mChanged = true; } }

	public int width
	{
		get { return mWidth; }
		set
		{
			if (mWidth == value) return;
			mWidth = value;
			mChanged = true;
			if (onChange != null) onChange();
		}
	}

	public void SetDirty() { mChanged = true; }

	public void CheckLayer() { }

	// Rebuilds the geometry if something changed; returns whether it did.
	public bool UpdateGeometry(int frame)
	{
		bool changed = mChanged;
		mChanged = false;
		return changed;
	}

	public void UpdateTransform(int frame) { }
}

public class UILabel : UIWidget
{
	private string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; SetDirty(); } }
}

public class UISprite : UIWidget
{
	private string mSpriteName;
	private float mFillAmount = 1f;

	public UIAtlas atlas;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; SetDirty(); } }

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); SetDirty(); } }
}

public class UITexture : UIWidget
{
	private Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; SetDirty(); } }
}
