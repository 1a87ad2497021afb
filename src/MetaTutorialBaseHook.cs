using UnityEngine;

/// <summary>
/// A tutorial outside the main game. The TutorialDistributor applies it once its scene or the
/// item shop has loaded, if its key is unsolved and CanApply holds; its states then run in the
/// StateManager until it is solved.
/// </summary>
public abstract class MetaTutorialBaseHook
{
	public enum StartBehaviour
	{
		OnSceneLoad,
		OnShopLoad
	}

	/// <summary>
	/// A tutorial bound to the world map: leaving the world map aborts it, unsolved, to be applied again.
	/// </summary>
	public interface ISituational
	{
		void OnReplace();
		int GetPriority();
	}

	public MetaTutorialStateManager StateManager { get; private set; }

	protected abstract void OnPrepare(params object[] args);

	protected abstract bool CanApply();

	protected abstract string GetTutorialKey();

	public virtual StartBehaviour GetStartBehaviour()
	{
		return StartBehaviour.OnSceneLoad;
	}

	public bool IsSolved
	{
		get { return HPTutorialFramework.Instance.IsSolved(GetTutorialKey()); }
	}

	/// <summary>
	/// Prepares the tutorial in the manager if its key is unsolved and it can apply now; true if
	/// it did.
	/// </summary>
	public bool Apply(MetaTutorialStateManager manager, params object[] args)
	{
		bool applied = false;
		HPTutorialFramework.Instance.ApplyHook(GetTutorialKey(), () =>
		{
			applied = true;
			StateManager = manager;
			OnPrepare(args);
		}, CanApply);
		return applied;
	}

	public void ShowTooltip(string prefabPath)
	{
		GameObject prefab = Resources.Load(prefabPath) as GameObject;
		TutorialUIHandler.Instance.Get(script => script.Show(prefab));
	}

	public void UnshowTooltip()
	{
		TutorialUIHandler.Instance.Get(script => script.UnShow());
	}

	public void Solve()
	{
		HPTutorialFramework.Instance.Solve(GetTutorialKey());
	}
}
