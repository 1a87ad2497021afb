using UnityEngine;

/// <summary>
/// The world map's main HUD: its panels hide while a full-screen UI is open, and the world map's
/// input can be blocked. Without a main HUD in the scene the calls do nothing.
/// </summary>
public class UIMainHandler : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_panels;
	[SerializeField]
	private UICamera[] m_cameras;

	private static UIMainHandler m_instance;

	/// <summary>
	/// True while something (e.g. a cage being claimed) keeps taps off the world map.
	/// </summary>
	public static bool WorldmapInputBlocked { get; private set; }

	private void Awake()
	{
		m_instance = this;
		WorldmapInputBlocked = false;
	}

	private void OnDestroy()
	{
		if (m_instance == this)
			m_instance = null;
	}

	public static void HidePanels(bool hide)
	{
		if (m_instance == null)
			return;
		foreach (GameObject panel in m_instance.m_panels)
			panel.SetActive(!hide);
	}

	public static void EnableUICameras(bool enable)
	{
		if (m_instance == null)
			return;
		foreach (UICamera uiCamera in m_instance.m_cameras)
			uiCamera.enabled = enable;
	}

	public static void BlockWorldmapInput(bool block)
	{
		WorldmapInputBlocked = block;
	}
}
