// Stands in for NGUI 3.x (Tasharen Entertainment): UISlider, keeping its value (0..1) and foreground widget.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public UIWidget foregroundWidget;

	private float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}
