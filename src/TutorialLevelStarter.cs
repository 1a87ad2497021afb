using System;
using Galvomex;
using UnityEngine;

/// <summary>
/// The start of the game in the welcome scene: logs in while loading (WorldMapPreLoader), then
/// goes to the world map, or straight into level 1 while its gameplay tutorial is unsolved.
/// </summary>
public class TutorialLevelStarter : MonoBehaviour
{
	private const string GameplayTutorialKey = "Maingame_Gameplay_Tutorial1";

	private void Start()
	{
		StartGame();
	}

	public void StartGame()
	{
		GameObject loadingObject = new GameObject("Login", new Type[] { typeof(WorldMapPreLoader) });
		loadingObject.GetComponent<WorldMapPreLoader>().PrepareBeforeLoad();

		if (HPTutorialFramework.Instance.IsSolved(GameplayTutorialKey))
			LoadSceneHelper.Load(HP.Scenes.WorldMap, false, true, true, false, 0f, 0f, null, HP.LoadingSceneAdditionalData.ShowWelcomeScreen);
		else
			LoadSceneHelper.Load(HP.Scenes.Game);
	}
}
