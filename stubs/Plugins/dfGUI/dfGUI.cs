// Stands in for Daikon Forge dfGUI: dfControl with its Click event, dfButton, dfLabel, dfProgressBar, dfMouseEventArgs.
// Controls keep the values set on them; the start clicks a button through DoClick().
using UnityEngine;

public delegate void MouseEventHandler(dfControl control, dfMouseEventArgs mouseEvent);

public class dfMouseEventArgs
{
	public dfControl Source { get; private set; }

	public dfMouseEventArgs(dfControl source)
	{
		Source = source;
	}
}

public class dfControl : MonoBehaviour
{
	public event MouseEventHandler Click;

	// Raises Click on an active, enabled control, as a click on it does.
	public bool DoClick()
	{
		if (!gameObject.activeInHierarchy || !enabled) return false;
		if (Click != null) Click(this, new dfMouseEventArgs(this));
		return true;
	}
}

public class dfButton : dfControl
{
	public string Text { get; set; }
}

public class dfLabel : dfControl
{
	public string Text { get; set; }
}

public class dfProgressBar : dfControl
{
	private float mMin = 0f;
	private float mMax = 100f;
	private float mValue = 0f;

	public Color ProgressColor = Color.white;

	public float MinValue { get { return mMin; } set { mMin = value; if (mMax < mMin) mMax = mMin; Value = mValue; } }

	public float MaxValue { get { return mMax; } set { mMax = value; if (mMin > mMax) mMin = mMax; Value = mValue; } }

	public float Value { get { return mValue; } set { mValue = Mathf.Max(mMin, Mathf.Min(mMax, value)); } }
}
