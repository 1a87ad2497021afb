using UnityEngine;

/// <summary>
/// Keeps its object on the position of another transform.
/// </summary>
public class LockBlockPosition : MonoBehaviour
{
	public Transform LockedTo;

	private void LateUpdate()
	{
		if (LockedTo != null)
		{
			transform.position = LockedTo.position;
		}
	}
}
