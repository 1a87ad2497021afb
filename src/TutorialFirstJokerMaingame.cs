/*
 * Introduces the joker on level 2 when that is the highest unlocked level. Preparation injects a
 * legendary joker item through the world-map loader, and Init lowers the combo cap and waits for
 * play to begin. ChainState switches hints off, then forces, highlights and animates a fixed
 * nine-cell chain. When the last block of that selection visually flushes, selection locks, and
 * two seconds later ShowComboblockState forces a single-cell selection at the chain's end cell.
 * After that selection, hints come back on.
 */
using UnityEngine;

public class TutorialFirstJokerMaingame : TutorialBaseHook
{
	private class ChainState : State
	{
		private TutorialHighlightOnlyChain m_highlight;

		public override void Apply(TutorialBaseHook handler)
		{
			base.Apply(handler);
			TutorialUIHandler.Instance.Get(delegate(TutorialUIHandler script)
			{
				script.Show(Resources.Load("GameMain/Tutorial/Tooltips/FirstJoker_Tooltip") as GameObject);
			});
			HintSystemEffect.Enabled = false;
			// Cells are board (x, y) pairs, matched against BoardX and BoardY by the highlight;
			// the path runs from (0,3) to (6,3).
			int[][] array2 = new int[9][]
			{
				new int[2]
				{
					0,
					3
				},
				new int[2]
				{
					0,
					4
				},
				new int[2]
				{
					1,
					4
				},
				new int[2]
				{
					2,
					5
				},
				new int[2]
				{
					3,
					5
				},
				new int[2]
				{
					4,
					5
				},
				new int[2]
				{
					5,
					4
				},
				new int[2]
				{
					6,
					4
				},
				new int[2]
				{
					6,
					3
				}
			};
			// The chain is forced without requiring one colour.
			MaingameForceChain.Use(array2, chainMade, makeSureSameColor: false);
			m_highlight = TutorialHighlightOnlyChain.Show(array2);
			handler.EffectHandler.SwipeFingerAnimation(array2);
			CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += onSelectionVisualFlushEvent;
		}

		private void onSelectionVisualFlushEvent(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
		{
			// Only the last block of the selection matches; for the nine-cell chain, that is index
			// 8 of size 9.
			if (indexOfSelection == sizeOfSelection - 1)
			{
				// The lock keeps the player from selecting during the two second wait;
				// ShowComboblockState.Apply releases it.
				CoreGameplay.Instance.Logic.BlockSelection.Lock = true;
				CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent -= onSelectionVisualFlushEvent;
				base.Handler.CurrentState = new WaitState(2f, delegate
				{
					base.Handler.CurrentState = new ShowComboblockState();
				});
			}
		}

		private void chainMade()
		{
			// Removes the finger, the highlight and the tooltip once the forced chain is made.
			Handler.EffectHandler.StopSwipe();
			m_highlight.UnShow();
			TutorialUIHandler.Instance.Get(delegate(TutorialUIHandler script)
			{
				script.UnShow();
			});
		}
	}

	private class ShowComboblockState : State
	{
		private TutorialHighlightOnlyChain m_highlight;

		public override void Apply(TutorialBaseHook handler)
		{
			base.Apply(handler);
			TutorialUIHandler.Instance.Get(delegate(TutorialUIHandler script)
			{
				script.Show(Resources.Load("GameMain/Tutorial/Tooltips/FirstPuffer_Tooltip") as GameObject);
			});
			CoreGameplay.Instance.Logic.BlockSelection.Lock = false;
			// (6,3) is the last cell of the first chain.
			int[][] array = new int[1][]
			{
				new int[2]
				{
					6,
					3
				}
			};
			// Here the single-cell selection must match colour.
			MaingameForceChain.Use(array, chainMade, makeSureSameColor: true);
			m_highlight = TutorialHighlightOnlyChain.Show(array);
			Handler.EffectHandler.SwipeFingerAnimation(array);
		}

		private void chainMade()
		{
			Handler.EffectHandler.StopSwipe();
			m_highlight.UnShow();
			TutorialUIHandler.Instance.Get(delegate(TutorialUIHandler script)
			{
				script.UnShow();
			});
			// Hints return only after this second forced selection.
			HintSystemEffect.Enabled = true;
		}
	}

	public override void Preparation()
	{
		base.Preparation();
		// The item is injected in Preparation, before the grid is built and Init runs.
		CoreGameplay.Instance.ProviderHandler.WorldMapLoader.InjectItem(Items.Type.Joker, Items.Quality.Legend);
	}

	public override void Init()
	{
		base.Init();
		ComboBlockHandler.Instance.Get(delegate(ComboBlockHandler s)
		{
			s.MaxComboNumber = CoreGameplay.Instance.BlockDataProvider.SpawnAfterComboNumber[1];
		});
		CurrentState = new WaitToBeginState(delegate
		{
			CurrentState = new ChainState();
		});
	}

	public override bool IsApplyable()
	{
		if (CoreGameplay.Instance.LevelDataProvider.LevelIndex == 2)
		{
			return ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel == 2;
		}
		return false;
	}
}
