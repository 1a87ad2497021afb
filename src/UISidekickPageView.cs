/*
 * At start, fills a grid with one item per known sidekick, instantiating the prefab under the grid
 * and handing it its sidekick. Sidekicks are ordered with owned ones first, then by descending
 * Chance, then by name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UISidekickPageView : MonoBehaviour 
{
	[SerializeField] private UISidekickItem sidekickItemPrefab;
	[SerializeField] private UIGrid grid;

	void Start()
	{
		UpdateSidekicks();
	}

	/// <summary>
	/// Each call adds new items without removing earlier ones.
	/// </summary>
	public void UpdateSidekicks()
	{
		List<SidekickClientHandler.Sidekick> sortedSidekickList = GetSortedSidekicks();
		
		Transform anchor = grid.transform;
		foreach(SidekickClientHandler.Sidekick sk in sortedSidekickList)
		{
			if(!Sidekicks.IsAKnownType(sk.ID)) continue;
			
			CreateItem(sk, anchor);
		}
	}
	
	private void CreateItem(SidekickClientHandler.Sidekick sk, Transform anchor)
	{
		UISidekickItem newItem = Instantiate(sidekickItemPrefab) as UISidekickItem;
		SetupTransform(newItem.transform, anchor);
		newItem.UpdateValues(sk);
	}

	private void SetupTransform(Transform t, Transform anchor)
	{
		// Setting parent keeps the world scale, so the local scale is reset to 1 afterwards.
		t.parent = anchor;
		t.localScale = Vector3.one;
	}
	
	private List<SidekickClientHandler.Sidekick> GetSortedSidekicks()
	{
		List<SidekickClientHandler.Sidekick> sidekicks = new List<SidekickClientHandler.Sidekick>(SidekickClientHandler.Instance.List);

		return sidekicks.OrderByDescending(s => s.Owned)
						.ThenByDescending(s => s.Chance)
						.ThenBy(s => s.Name)
						.ToList();
	}
}
