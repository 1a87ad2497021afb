using System.Collections;
using UnityEngine;

/// <summary>
/// Loads, before the world map, the atlas bundle made for the screen's height (the one closest to
/// it) from Resources/AtlasBundles.
/// </summary>
public class AtlasBundleLoader : MonoBehaviour
{
	private const string BundlesPath = "AtlasBundles";

	private static AtlasBundleLoader m_instance;

	public static AtlasBundleLoader Instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject go = new GameObject("AtlasBundleLoader");
				DontDestroyOnLoad(go);
				m_instance = go.AddComponent<AtlasBundleLoader>();
			}
			return m_instance;
		}
	}

	public bool Success { get; private set; }

	public AtlasBundle Bundle { get; private set; }

	public IEnumerator Load()
	{
		Object[] bundles = Resources.LoadAll(BundlesPath, typeof(AtlasBundle));
		Bundle = null;
		foreach (AtlasBundle bundle in bundles)
		{
			if (Bundle == null || Mathf.Abs(int.Parse(bundle.HeightResolution) - Screen.height) < Mathf.Abs(int.Parse(Bundle.HeightResolution) - Screen.height))
				Bundle = bundle;
		}
		// A build without bundles keeps the atlases it was made with.
		Success = bundles.Length == 0 || Bundle != null;
		yield return null;
	}
}
