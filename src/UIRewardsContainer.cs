/*
 * Each call replaces the grid's items with one item per reward, in the dictionary's enumeration
 * order, then repositions the grid. An empty dictionary leaves the grid empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists a message's rewards, one item per currency with its icon and amount.
/// </summary>
public class UIRewardsContainer : MonoBehaviour
{
	[SerializeField]
	private UIGrid m_grid;
	[SerializeField]
	[Tooltip("An item with a UISprite (currency icon) and a UILabel (amount) below it.")]
	private GameObject m_itemPrefab;

	public void AddRewards(IDictionary<string, int> rewards)
	{
		foreach (Transform child in m_grid.GetChildList())
			Destroy(child.gameObject);

		foreach (KeyValuePair<string, int> reward in rewards)
		{
			GameObject item = NGUITools.AddChild(m_grid.gameObject, m_itemPrefab);
			// The first UISprite and UILabel found in the item are used, so the prefab needs one
			// of each.
			item.GetComponentInChildren<UISprite>().spriteName = HP.Currency.GetSpriteName(reward.Key);
			item.GetComponentInChildren<UILabel>().text = LocText.Instance.GetFormattedNumber(reward.Value);
		}
		m_grid.Reposition();
	}
}
