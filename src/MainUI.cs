using UnityEngine;

/// <summary>
/// The UI root of the loaded main scene; additive UIs put their root panel under it when they
/// open.
/// </summary>
public class MainUI : MonoBehaviour
{
	private static MainUI m_instance;

	private void Awake()
	{
		m_instance = this;
	}

	private void OnDestroy()
	{
		if (m_instance == this)
			m_instance = null;
	}

	/// <summary>
	/// Without a root in the scene, one is made that goes with the scene.
	/// </summary>
	public static void Add(UIPanel panel)
	{
		if (m_instance == null)
			new GameObject("MainUI").AddComponent<MainUI>();
		panel.cachedGameObject.transform.parent = m_instance.transform;
	}
}
