/*
 * Fills the attached label with a localized start text, passing the enemy count as its argument.
 */
using UnityEngine;

public class GameStartLocalizer : MonoBehaviour {

	public string LocaleKey = "game/effect/gamestart";
	
	void Start()
	{
		UILabel s = gameObject.GetComponent<UILabel>();
		s.text = LocText.Text(LocaleKey, CoreGameplay.Instance.EnemyDataProvider.EnemyHP.Length + "");
	}

}
