using System.Collections.Generic;
using Galvomex;
using HeroPuzzle.TutorialChallenge;
using UnityEngine;

/// <summary>
/// Lives next to HPTutorialFramework and applies the meta tutorials through it: those that start
/// on a scene load once a load is completely done, those that start on the item shop when it
/// opens. One tutorial runs at a time.
/// </summary>
public class TutorialDistributor : MonoBehaviour
{
	private readonly MetaTutorialStateManager m_stateManager = new MetaTutorialStateManager();

	private readonly List<MetaTutorialBaseHook> m_hooks = new List<MetaTutorialBaseHook>
	{
		new MetaSidekickTutorialHook(),
		new ShopTutorialHook(),
		new FreeSidekickByStarsTutorialHook(),
		new FriendlistTutorialHook(),
		new FriendSidekickTutorialHook(),
		new TutorialChallengeHook()
	};

	private bool m_sceneLoaded;
	private bool m_shopWasOpen;

	public MetaTutorialStateManager StateManager { get { return m_stateManager; } }

	/// <summary>
	/// A situational tutorial ends, unsolved, when the world map it runs on is left.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		m_sceneLoaded = true;
		if (m_stateManager.Active is MetaTutorialBaseHook.ISituational && !LoadSceneHelper.Instance.LoadedScenes.Contains(HP.Scenes.WorldMap))
			m_stateManager.Abort();
	}

	private void Update()
	{
		m_stateManager.Update();

		bool shopOpen = AdditiveUI.IsUIOpen(HP.Scenes.Shop);
		bool shopOpened = shopOpen && !m_shopWasOpen;
		m_shopWasOpen = shopOpen;

		if (m_sceneLoaded && LoadSceneHelper.Instance.CurrentState == LoadSceneHelper.State.Idle && ClientHandler.RecommendedToUse)
		{
			m_sceneLoaded = false;
			apply(MetaTutorialBaseHook.StartBehaviour.OnSceneLoad);
		}
		if (shopOpened)
			apply(MetaTutorialBaseHook.StartBehaviour.OnShopLoad);
	}

	private void apply(MetaTutorialBaseHook.StartBehaviour start)
	{
		if (m_stateManager.Busy)
			return;
		foreach (MetaTutorialBaseHook hook in m_hooks)
		{
			if (hook.GetStartBehaviour() == start && hook.Apply(m_stateManager))
				return;
		}
	}
}
