// Stands in for NGUI 3.x (Tasharen Entertainment): EventDelegate, UIButtonColor, UIButton.
// A button's onClick delegates run when it is clicked; the start clicks it through Click().
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	private Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public void Execute()
	{
		if (mCallback != null) mCallback();
	}

	// Runs the list by index, as NGUI does, so a delegate that changes the list is seen at once.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null) del.Execute();
		}
	}
}

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public State state { get; set; }

	public void SetState(State state, bool instant)
	{
		this.state = state;
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// As NGUI: a button with a collider is enabled while its collider is; without one, while the component is.
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = collider;
			return col == null || col.enabled;
		}
		set
		{
			Collider col = collider;
			if (col != null) col.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	// A click as a touch on the button delivers it: only an active, enabled button reacts.
	public bool Click()
	{
		if (!gameObject.activeInHierarchy || !isEnabled) return false;
		EventDelegate.Execute(onClick);
		return true;
	}
}
