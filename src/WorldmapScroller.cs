using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the world map's camera along the map and turns a tap into a hit on the world map point
/// under it. Scrolling to a level opens its info box, the item shop.
/// </summary>
public class WorldmapScroller : MonoBehaviour
{
	public static WorldmapScroller Instance { get; private set; }

	[SerializeField]
	private float m_scrollTime = 0.5f;
	[SerializeField]
	[Tooltip("Camera distance along z in front of the level scrolled to.")]
	private float m_cameraOffsetZ = -10f;
	[SerializeField]
	[Tooltip("World units the camera moves per pixel of a drag.")]
	private float m_dragSpeed = 0.05f;

	private bool m_dragged;

	public bool CurrentlyScrolling { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	private void Update()
	{
		if (CurrentlyScrolling || UIMainHandler.WorldmapInputBlocked || AdditiveUI.GetAllOpenUIs().Count > 0)
			return;
		if (TutorialUIHandler.Instance.Init && TutorialUIHandler.Instance.Script.InputLocked)
			return;

		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
		{
			// A drag up the screen moves the camera forward along the map.
			m_dragged = true;
			WorldmapCamera.Instance.transform.position -= new Vector3(0f, 0f, Input.GetTouch(0).deltaPosition.y * m_dragSpeed);
		}
		if (Input.GetMouseButtonUp(0))
		{
			if (!m_dragged)
				Tap(Input.mousePosition);
			m_dragged = false;
		}
	}

	private void Tap(Vector3 screenPosition)
	{
		// The point nearest to the camera under the finger is hit.
		Camera worldmapCamera = WorldmapCamera.Instance.GetComponent<Camera>();
		WorldmapInputPoint hit = null;
		float hitDistance = float.MaxValue;
		foreach (WorldmapInputPoint point in FindObjectsOfType(typeof(WorldmapInputPoint)))
		{
			if (!point.IsVisible())
				continue;
			Vector3 pointOnScreen = worldmapCamera.WorldToScreenPoint(point.transform.position);
			float halfSize = point.InpuitRectSize / 2f;
			if (pointOnScreen.z > 0f && pointOnScreen.z < hitDistance && Mathf.Abs(pointOnScreen.x - screenPosition.x) <= halfSize && Mathf.Abs(pointOnScreen.y - screenPosition.y) <= halfSize)
			{
				hit = point;
				hitDistance = pointOnScreen.z;
			}
		}
		if (hit != null)
			hit.Hit();
	}

	/// <summary>
	/// Chooses the level to play, moves the camera to it and opens its info box.
	/// </summary>
	public void ScrollToLevel(int levelId)
	{
		WorldmapLevel level = WorldmapTileManager.GetLevelWithID(levelId);
		if (level == null)
			return;
		ClientHandler.Instance.MainGameClient.LevelToLoad = levelId;
		StartCoroutine(Scroll(level.transform.position.z + m_cameraOffsetZ));
	}

	private IEnumerator Scroll(float targetZ)
	{
		CurrentlyScrolling = true;
		Transform cameraTransform = WorldmapCamera.Instance.transform;
		float startZ = cameraTransform.position.z;
		for (float time = 0f; time < m_scrollTime; time += Time.deltaTime)
		{
			cameraTransform.position = new Vector3(cameraTransform.position.x, cameraTransform.position.y, Mathf.Lerp(startZ, targetZ, time / m_scrollTime));
			yield return null;
		}
		cameraTransform.position = new Vector3(cameraTransform.position.x, cameraTransform.position.y, targetZ);
		CurrentlyScrolling = false;
		AdditiveUI.Open(HP.Scenes.Shop);
	}
}
