/*
 * Lays its components side by side in equal thirds of the parent widget's width, recomputing the
 * anchors whenever the parent changes.
 */
using UnityEngine;

using System.Collections.Generic;

public class ContentSpaceDistributor : MonoBehaviour 
{
	[SerializeField]
	private UIWidget parentContainer;

	[SerializeField]
	private List<UIWidget> components;

	private void Awake()
	{
		parentContainer.onChange += UpdateSpace;
	}

	private void OnDestroy()
	{
		parentContainer.onChange -= UpdateSpace;
	}

	private void UpdateSpace()
	{
		// A width of 300 gives 100 per slot, so component 1 spans 100 to 200.
		int containerSize = parentContainer.width / 3;

		for (int i = components.Count - 1; 0 <= i; i--)
		{
			components[i].leftAnchor.absolute = containerSize * i;
			components[i].rightAnchor.absolute = containerSize * (i + 1);
		}
	}
}
