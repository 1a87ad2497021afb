/*
 * Additive menu scene for the sidekick shop that hides the main panels while it is open. It shows
 * the sidekick container only after the base opening finishes, and restores the panels before
 * closing.
 */
using UnityEngine;
using System.Collections;

public class UISidekickShop : AdditiveUI 
{
	[SerializeField] private GameObject sidekicksContainer;

	public override string GetInstanceScene()
	{
		return "MenuSidekickShop";
	}

	protected override IEnumerator Opened()
	{
		UIMainHandler.HidePanels(true);
		yield return StartCoroutine(base.Opened());
		sidekicksContainer.SetActive(true);
	}

	protected override IEnumerator PreClose()
	{
		UIMainHandler.HidePanels(false);
		yield return StartCoroutine(base.PreClose());
	}
}
