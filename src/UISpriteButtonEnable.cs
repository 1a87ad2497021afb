/*
 * When enabled, tints every child UISprite with EnabledColor or DisabledColor according to the
 * UIButton's isEnabled at that moment; later changes show only after it is enabled again.
 */
using UnityEngine;

public class UISpriteButtonEnable : MonoBehaviour 
{
	public Color EnabledColor = Color.white;
	public Color DisabledColor = Color.gray;

	void OnEnable()
	{
		bool IsButtonEnabled = gameObject.GetComponent<UIButton>().isEnabled;

		foreach (UISprite component in gameObject.GetComponentsInChildren<UISprite>())
		{
			if (IsButtonEnabled)
				component.color = EnabledColor;
			else
				component.color = DisabledColor;

		}
	}

}
