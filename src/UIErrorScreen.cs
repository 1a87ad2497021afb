using UnityEngine;

/// <summary>
/// The fatal error screen (scene "MenuError"): says that something went wrong and which request
/// failed with which error.
/// </summary>
public class UIErrorScreen : MonoBehaviour
{
	[SerializeField]
	private UILabel m_labelTitle;
	[SerializeField]
	private UILabel m_labelDescription;

	private void Start()
	{
		ClientErrorHandler.OccuredError error = ClientErrorHandler.Instance != null ? ClientErrorHandler.Instance.CurrentError : null;
		m_labelTitle.text = LocText.Text("popup/clientError/title");
		m_labelDescription.text = LocText.Text("popup/clientError/description") + (error != null ? " (" + error.ErroneousRequest + " " + error.Error + ")" : string.Empty);
	}
}
