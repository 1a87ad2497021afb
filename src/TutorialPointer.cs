using UnityEngine;

/// <summary>
/// The tutorial's pointing hand, placed beside a UI element and pointing at it.
/// </summary>
public class TutorialPointer : MonoBehaviour
{
	public enum PointerDirection
	{
		Up,
		Down,
		Left,
		Right
	}

	[SerializeField]
	private float m_distance = 60f;

	public void SetUp(PointerDirection direction, Transform parent)
	{
		// Angles around z, counterclockwise from pointing up.
		float angle = direction == PointerDirection.Up ? 0f : direction == PointerDirection.Left ? 90f : direction == PointerDirection.Down ? 180f : 270f;
		Vector3 pointing = Quaternion.Euler(0f, 0f, angle) * Vector3.up;
		transform.parent = parent;
		transform.localScale = Vector3.one;
		// The hand sits on the far side of the element from where it points.
		transform.localPosition = -pointing * m_distance;
		transform.localRotation = Quaternion.Euler(0f, 0f, angle);
	}
}
