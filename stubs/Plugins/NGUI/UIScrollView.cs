// Stands in for NGUI 3.x (Tasharen Entertainment): UIScrollView, UIDragScrollView, UICenterOnChild.
// Nothing is dragged here (the start feeds no drags on the UI), so a scroll view stays where it is reset to.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public OnDragNotification onDragStarted;
	public OnDragNotification onStoppedMoving;

	private bool mHasStart;
	private Vector3 mStartPosition;

	private void Awake()
	{
		mStartPosition = transform.localPosition;
		mHasStart = true;
	}

	// Moves the content back to its start.
	public void ResetPosition()
	{
		if (mHasStart) transform.localPosition = mStartPosition;
	}

	// Scroll bars follow the content; there are none to move here.
	public void UpdatePosition() { }

	// No widget bounds are measured here, so the content is never outside them.
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		return false;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	public void CenterOn(Transform target)
	{
		if (onCenter != null) onCenter((target != null) ? target.gameObject : null);
	}
}
