using UnityEngine;

/// <summary>
/// A button that opens its additive UI scene, or closes it when it is open.
/// </summary>
public class UIOpenAdditiveUIButton : MonoBehaviour
{
	[SerializeField]
	private string m_sceneName;
	[SerializeField]
	private UIButton m_button;

	private void Start()
	{
		if (m_button == null)
			m_button = GetComponent<UIButton>();
		m_button.onClick.Add(new EventDelegate(Button_OnClick));
	}

	protected virtual void Button_OnClick()
	{
		if (IsUIOpen())
			AdditiveUI.Close(m_sceneName);
		else
			AdditiveUI.Open(m_sceneName);
	}

	public bool IsUIOpen()
	{
		return AdditiveUI.IsUIOpen(m_sceneName);
	}
}
