using UnityEngine;

/// <summary>
/// Optional designer settings in the main game scene: read levels from the bundled data, or always
/// start one level.
/// </summary>
public class GameDesignerTool : MonoBehaviour
{
	public static GameDesignerTool Instance;

	public bool UseClientData;
	public bool StartAlwaysLevel;
	public int StartLevel = 1;

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}
}
