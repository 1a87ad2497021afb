/*
 * On enable, writes the localized header with the level to load, using a sibling UILabel if none
 * is assigned.
 */
using UnityEngine;

public class UICurrentLevelLabel : MonoBehaviour {

	const string LocalizationKey = "shop/itemshop/header";
	[SerializeField]
	private UILabel m_label;

	void OnEnable()
	{
		if(m_label == null)
		{
			m_label = gameObject.GetComponent<UILabel>();
		}

		m_label.text = LocText.Text(	LocalizationKey,
										ClientHandler.Instance.MainGameClient.LevelToLoad.ToString()
									);
	}
}
