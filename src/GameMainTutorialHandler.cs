/*
 * Registers the main-game tutorial hooks with the persistent tutorial store and marks them solved
 * when the player wins a level. Init subscribes to the store's solved notification, registers
 * every hook through Hooks and addHook, and then listens for the game's win event. addHook files
 * each key under its solve condition. For most keys it asks the store to run the hook's
 * preparation; for Never keys it runs the preparation directly. On a win, each GameWon key whose
 * hook still applies is solved, and the store's solved callback lets that hook detach itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameMainTutorialHandler
{
	/// <summary>
	/// Chooses who solves a key: GameWon is solved by WinEvent, Always is solved inside addHook
	/// right after registration if the hook applies, and Never is not solved by this class.
	/// </summary>
	private enum SolveCondition
	{
		GameWon,
		Always,
		Never
	}

	public const string MaingameGameplayTutorialKey = "Maingame_Gameplay_Tutorial1";

	public const string Level2JokerIntroduce = "Maingame_Joker_Introduce1";

	public const string SidekickTutorial = "Maingame_Sidekick_Tutorial1";

	/// <summary>
	/// Keys are added with Dictionary.Add, which throws on a duplicate, so Hooks cannot run twice
	/// on the same instance.
	/// </summary>
	private Dictionary<string, IMaingameTutorialHook> m_hooks = new Dictionary<string, IMaingameTutorialHook>();

	/// <summary>
	/// Groups keys by solve condition; a condition's set exists only once some key has used it.
	/// </summary>
	private Dictionary<SolveCondition, HashSet<string>> m_solver = new Dictionary<SolveCondition, HashSet<string>>();

	private readonly MaingameTutorialIntroductionHandler m_introductionHandler = new MaingameTutorialIntroductionHandler();

	public void Hooks()
	{
		// When initialisation isn't allowed, nothing is registered, and WinEvent then returns at
		// once because m_solver has no GameWon entry.
		if (ClientHandler.AllowedToInit)
		{
			// showAlways is passed on as the store's ignoreKey, so this preparation runs even for
			// an already solved key, as long as IsApplyable holds.
			addHook("Maingame_Gameplay_Tutorial1", new TutorialMaingameHook(), SolveCondition.GameWon, showAlways: true);
			addHook("Maingame_Joker_Introduce1", new TutorialFirstJokerMaingame(), SolveCondition.GameWon);
			addHook("Maingame_Fevertime_Tutorial1", new TutorialFevertime(), SolveCondition.GameWon);
			addHook("Maingame_Sidekick_Tutorial1", new TutorialMaingameSidekick(), SolveCondition.GameWon);
			addHook("Maingame_Plating_Tutorial", new TutorialMaingamePlating(), SolveCondition.GameWon);
			addHook("Maingame_Ice_Tutorial", new TutorialMaingameIce(), SolveCondition.GameWon);
			addHook("Maingame_Killer_Tutorial", new TutorialMaingameKiller(), SolveCondition.GameWon);
			addHook("Maingame_Burn_Tutorial", new TutorialMaingameBurn(), SolveCondition.GameWon);
			// A Never key is not solved by this class, so its hook's preparation runs on every
			// registration where IsApplyable is true.
			addHook("Maingame_Debrief_Tutorial", new TutorialDebriefHook(), SolveCondition.Never);
		}
	}

	public void Init()
	{
		m_introductionHandler.Init();
		// The subscription comes before Hooks so that an Always key solved inside addHook already
		// reaches OnSolved.
		HPTutorialFramework.Instance.OnSolved += OnSolved;
		Hooks();
		CoreGameplay.Instance.Logic.Events.WinEvent += WinEvent;
	}

	public void Release()
	{
		// The bool conversion is Unity's object check, so a store object that is gone is not
		// touched.
		if ((bool)HPTutorialFramework.Instance)
		{
			HPTutorialFramework.Instance.OnSolved -= OnSolved;
		}
	}

	private void WinEvent(int score)
	{
		if (!m_solver.ContainsKey(SolveCondition.GameWon))
		{
			return;
		}
		// Solve raises OnSolved synchronously, which only calls the hook's OnSolved, so the set
		// being iterated is not modified.
		foreach (string item in m_solver[SolveCondition.GameWon])
		{
			// Applicability is checked again at win time; for example, the fever tutorial is
			// solved only when the level index and highest unlocked level are both 3.
			if (m_hooks[item].IsApplyable())
			{
				HPTutorialFramework.Instance.Solve(item);
			}
		}
	}

	private void OnSolved(string key)
	{
		if (m_hooks.ContainsKey(key))
		{
			m_hooks[key].OnSolved();
		}
	}

	/// <summary>
	/// Records the key, then prepares the hook, then handles Always; preparation comes before any
	/// Always solve.
	/// </summary>
	private void addHook(string key, IMaingameTutorialHook hook, SolveCondition solveCondition, bool showAlways = false)
	{
		if (!m_solver.ContainsKey(solveCondition))
		{
			m_solver.Add(solveCondition, new HashSet<string>());
		}
		m_solver[solveCondition].Add(key);
		m_hooks.Add(key, hook);
		HPTutorialFramework instance = HPTutorialFramework.Instance;
		if (solveCondition != SolveCondition.Never)
		{
			instance.ApplyHook(key, hook.Preparation, hook.IsApplyable, showAlways);
		}
		else if (hook.IsApplyable())
		{
			// Without the store, Never hooks skip the solved check and depend only on IsApplyable.
			hook.Preparation();
		}
		if (solveCondition == SolveCondition.Always && hook.IsApplyable())
		{
			HPTutorialFramework.Instance.Solve(key);
		}
	}
}
