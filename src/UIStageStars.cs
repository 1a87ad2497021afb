/*
 * Each time it is enabled, shows the stars earned on the current level, taken from the Ducks count
 * of a freshly created level data provider. The star base stays visible unless every star is
 * earned. When there is no level data, all stars are hidden and the base is shown.
 */
using UnityEngine;

public class UIStageStars : MonoBehaviour 
{
	[SerializeField] private GameObject starBase;
	[SerializeField] private GameObject[] stars;

	private RsSaveGame.LevelData CurrenLevelData
	{
		get
		{
			CurrentLevelDataProvider dataProvider = new CurrentLevelDataProvider();
			return dataProvider.Data;
		}
	}

	void OnEnable()
	{
		RsSaveGame.LevelData data = CurrenLevelData;
		if (data != null)
		{
			ShowEarnedStars(data.Ducks);
		}
		else
		{
			ShowEmptyBase();
		}
	}

	private void ShowEarnedStars(int starCount)
	{
		UpdateStarBase(starCount);
		ActiveOnlyEarnedStars(starCount);
	}

	private void UpdateStarBase(int starCount)
	{
		bool hasSomeOrNoneStar = !HasAllStars(starCount);
		starBase.SetActive(hasSomeOrNoneStar);
	}

	private bool HasAllStars(int starCount)
	{
		return starCount == stars.Length;
	}

	private void ActiveOnlyEarnedStars(int starCount)
	{
		for (int i = 0; i < stars.Length; i++)
		{
			// For example, 2 earned stars out of 3 activate stars 0 and 1.
			bool star = i < starCount;
			stars[i].SetActive(star);
		}
	}

	private void ShowEmptyBase()
	{
		InactiveAllStars();
		starBase.SetActive(true);
	}

	private void InactiveAllStars()
	{
		foreach (GameObject go in stars)
		{
			go.SetActive(false);
		}
	}
}
