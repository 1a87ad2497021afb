/*
 * Counts gameplay metrics over a level, such as bubbles by colour, special blocks used, damage
 * dealt and enemies defeated, by subscribing in Start to combat, logic, fever-time and sidekick
 * events. The counters build up in a dictionary keyed by the string constants below. On a win or
 * loss, each counter is passed to ClientHandler's challenge service and then sent. This happens
 * only when the tutorial challenge is solved and server data sending is enabled.
 */
using HeroPuzzle.TutorialChallenge;
using UnityEngine;
using System.Collections.Generic;

public class ChallengeHandler : MonoBehaviour
{
	/// <summary>
	/// These strings are the keys handed to the challenge service, so renaming one changes what is
	/// reported.
	/// </summary>
	public const string EnemyDefeated = "EnemyDefeated";
	public const string SharkActivated = "SharkActivated";
	public const string PufferfishActivated = "PufferfishActivated";
	public const string GoldfishActivated = "GoldfishActivated";
	public const string ComboblockActivated = "ComboblockActivated";
	public const string BubbleDestroyed = "BubbleDestroyed";
	public const string EnemyDefeatedWithSidekick = "EnemyDefeatedWithSidekick";
	public const string SidekickActivated = "SidekickActivated";
	public const string DamageWithSidekickDealt = "DamageWithSidekickDealt";
	public const string PointsAchieved = "PointsAchieved";
	public const string DamageDealt = "DamageDealt";
	public const string RedBubbleDestroyed = "RedBubbleDestroyed";
	public const string YellowBubbleDestroyed = "YellowBubbleDestroyed";
	public const string BlueBubbleDestroyed = "BlueBubbleDestroyed";
	public const string GreenBubbleDestroyed = "GreenBubbleDestroyed";
	public const string PurpleBubbleDestroyed = "PurpleBubbleDestroyed";
	public const string DamageDealtDuringFevertime = "DamageDealtDuringFevertime";
	public const string BubbleDestroyedDuringFevertime = "BubbleDestroyedDuringFevertime";
    public const string FevertimeReached = "FevertimeReached";

	
	/// <summary>
	/// Running totals per key. A key appears only after its first addition.
	/// </summary>
	Dictionary<string, int> m_metrics = new Dictionary<string, int>();


	
	private void Start()
	{
		CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += SelectionFlushEvent;
		GameStateHandler.Instance.Events.FeverTimeStarted += FeverTimeEvent;

		CombatHandler.Instance.Events.EnemyDiedEvent += EnemyDiedEvent;
		CombatHandler.Instance.Events.DamageReceivedEvent += DamageReceivedEvent;

		CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += SelectionVisualFlushEvent;

		SidekicksHandler.Instance.Events.SideKickStartsAttackEvent += SideKickStartsAttackEvent;
		CoreGameplay.Instance.Logic.Events.WinEvent += WinEvent;
		CoreGameplay.Instance.Logic.Events.LoseEvent += LoseEvent;
	}


	private void LoseEvent()
	{
		Debug.Log("Lost level");
		if(ShouldSendMetrics())
		{
			SendMetrics();
		}
	}

	private void WinEvent(int score)
	{
		Debug.Log("Won level");
		// The final score is added before sending, so it goes out in the same batch.
		addMetricIntern(PointsAchieved, ScoreHandler.Instance.Score);
		if(ShouldSendMetrics())
		{
			SendMetrics();
		}
	}

	/// <summary>
	/// A missing key is created at zero and then added to. The first call stores its value and
	/// later calls sum, so damage of 5 then 3 gives 8.
	/// </summary>
	private void addMetricIntern(string id, int value)
	{
		if(!m_metrics.ContainsKey(id))
		{
			m_metrics.Add(id, 0);
		}

		m_metrics[id] += value;
	}

	private bool ShouldSendMetrics()
	{
		TutorialChallengeHook hook = new TutorialChallengeHook();

		bool isSolved = HPTutorialFramework.Instance.IsSolved(hook.TutorialKey);
		
		// Both conditions must hold, otherwise the metrics are not sent.
		bool ret = isSolved && CoreGameplay.Instance.SendServerData;

		return ret;
	}

	private void SendMetrics()
	{
		foreach(string id in m_metrics.Keys)
		{
			ClientHandler.Instance.Challenge.NotifyMetric(id, m_metrics[id]);
		}

		ClientHandler.Instance.Challenge.SendMetrics();
	}

	
	private void SelectionVisualFlushEvent(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
	{
		// One flushed block can raise several counters. A red coloured bubble during fever time
		// counts toward fever-time bubbles, bubbles and red bubbles.
		if(GameStateHandler.Instance.FeverTime.Fever)
		{
			addMetricIntern(BubbleDestroyedDuringFevertime, 1);
		}
		
		// Deathstar, Darts and Cleaner behaviours count toward SharkActivated, PufferfishActivated
		// and GoldfishActivated respectively.
		if(block.Behaviour is Deathstar)
		{
			addMetricIntern(SharkActivated, 1);
		}

		if(block.Behaviour is Darts)
		{
			addMetricIntern(PufferfishActivated, 1);
		}

		if(block.Behaviour is Cleaner)
		{
			addMetricIntern(GoldfishActivated, 1);
		}

		// SingleTab behaviours count as combo blocks.
		if(block.Behaviour.SingleTab)
		{
			addMetricIntern(ComboblockActivated, 1);
		}


		if(block.Behaviour is ColoredBlockBehaviour)
		{
			addMetricIntern(BubbleDestroyed, 1);

			if (block.Color.Color == BlockColor.ColorTypes.Blue)
			{
				addMetricIntern(BlueBubbleDestroyed, 1);
			}

			if (block.Color.Color == BlockColor.ColorTypes.Green)
			{
				addMetricIntern(GreenBubbleDestroyed, 1);
			}
			
			if (block.Color.Color == BlockColor.ColorTypes.Purple)
			{
				addMetricIntern(PurpleBubbleDestroyed, 1);
			}

			if (block.Color.Color == BlockColor.ColorTypes.Red)
			{
				addMetricIntern(RedBubbleDestroyed, 1);
			}

			if (block.Color.Color == BlockColor.ColorTypes.Yellow)
			{
				addMetricIntern(YellowBubbleDestroyed, 1);
			}
		}
	}

	private void SideKickStartsAttackEvent(SidekickBehaviour sidekick)
	{
		addMetricIntern(SidekickActivated, 1);
		// The sidekick's attack damage is counted when its attack starts.
		addMetricIntern(DamageWithSidekickDealt, sidekick.AttackDamage);
	}


	private void DamageReceivedEvent(int pointsOfDamage, CombatHandler.DamageType damageType, Enemy enemy)
	{
		// This handler only sees positive damage to living enemies, because CombatEvents filters
		// out the rest.
		addMetricIntern(DamageDealt, pointsOfDamage);
		if (GameStateHandler.Instance.FeverTime.Fever)
		{
			addMetricIntern(DamageDealtDuringFevertime, pointsOfDamage);
		}
	}

	private void EnemyDiedEvent(Enemy enemy, int number)
	{
		addMetricIntern(EnemyDefeated, 1);

		
		// The kill is credited to the sidekick only when the killing blow's damage type is
		// sidekick damage.
		if(enemy.KillingBlowDamageType == CombatHandler.DamageType.SidekickDamage)
		{
			addMetricIntern(EnemyDefeatedWithSidekick, 1);
		}
	}

	private void FeverTimeEvent()
	{
		addMetricIntern(FevertimeReached, 1);
	}

	private void SelectionFlushEvent(List<Block> selection)
	{
		if(selection.Count == 1 && selection[0].Behaviour.SingleTab)
		{
		}
	}
}
