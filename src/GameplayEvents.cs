/*
 * Gives the main game's logic one object for its events: gameplay code raises them through the
 * Notify methods, and listeners subscribe to the events. Each Notify method checks its event for
 * null before invoking it. NotifyVisualFlush is the exception that still does work with no
 * subscribers. A win and a loss share the GameFinished flag, so only one of them ends the game.
 * Clear empties the events but leaves GameFinished and DebriefData as they are, so only a fresh
 * instance starts unfinished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Central events of the main game's logic; each Notify method does nothing without subscribers.
/// </summary>
public class GameplayEvents
{
	public delegate void SelectionFlushHandler(List<Block> selection);
	/// <summary>
	/// indexOfSelection and sizeOfSelection place one block within its flushed selection, e.g.
	/// index 2 of size 5 for the third of five blocks.
	/// </summary>
	public delegate void SelectionVisualFlushHandler(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection);
	public delegate void EventHandler();
	public delegate void WinHandler(int score);
	public delegate void NewSelectionHandler(Block block, int sizeOfSelection);
	public delegate void SelectionLockChangeHandler(bool locked);
	public delegate void BlockHandler(Block block);
	public delegate void DragHandler(Block from, Block to);

	public event SelectionFlushHandler SelectionFlushEvent;
	public event SelectionVisualFlushHandler SelectionVisualFlushEvent;
	public event EventHandler GridResortedEvent;
	public event EventHandler GridInitializedEvent;
	public event EventHandler LoseEvent;
	public event EventHandler AvatarAttackFinishedEvent;
	public event WinHandler WinEvent;
	public event NewSelectionHandler NewSelectionEvent;
	public event SelectionLockChangeHandler SelectionLockChangeEvent;
	public event BlockHandler RemoveLastConnectionEvent;
	public event BlockHandler NewSpawnedBlockEvent;
	public event DragHandler NewDragEvent;
	public event Action<GridElementContainer, BlockBehaviour> OnContainerFlushed;
	public event Action<BlockBehaviour, BlockBehaviour> OnBlockBehaviourChanged;
	public event Action<bool> OnGameFinished;
	public event Action<int> SoftCurrencyEarnedEvent;

	public bool GameFinished { get; private set; }

	/// <summary>
	/// NotifyWinEvent and NotifyLoseEvent do not assign this property; it is written only through
	/// its public setter.
	/// </summary>
	public MainGameDebriefData DebriefData { get; set; }

	public void NotifySelectionFlush(List<Block> selection)
	{
		if (SelectionFlushEvent != null)
			SelectionFlushEvent(selection);
	}

	/// <summary>
	/// The block's behaviour hears of its visual flush before the listeners do.
	/// </summary>
	public void NotifyVisualFlush(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
	{
		// This runs even with no subscribers and comes before them, so block and its Behaviour
		// must not be null, or the listeners never run.
		block.Behaviour.BlockVisualFlushed(block, source, indexOfSelection, sizeOfSelection);
		if (SelectionVisualFlushEvent != null)
			SelectionVisualFlushEvent(block, source, indexOfSelection, sizeOfSelection);
	}

	public void NotifyContainerFlush(GridElementContainer container, BlockBehaviour source)
	{
		if (OnContainerFlushed != null)
			OnContainerFlushed(container, source);
	}

	public void NotifyGridResorted()
	{
		if (GridResortedEvent != null)
			GridResortedEvent();
	}

	public void NotifyGridInitialized()
	{
		if (GridInitializedEvent != null)
			GridInitializedEvent();
	}

	/// <summary>
	/// Only the first win or loss counts: the win (or loss) event is raised (what its listeners add,
	/// e.g. the challenge metrics, goes with the result), then the debrief is made and sent, then the
	/// finished event; later calls do nothing.
	/// </summary>
	public void NotifyWinEvent(int score)
	{
		if (GameFinished)
			return;
		// The flag is set before any handler runs. A WinEvent listener that calls NotifyLoseEvent
		// (or NotifyWinEvent again) therefore returns at once instead of ending the game twice.
		GameFinished = true;
		if (WinEvent != null)
			WinEvent(score);
		// Any value that Create returns is not kept here.
		MainGameDebriefData.Create(true);
		if (OnGameFinished != null)
			OnGameFinished(true);
	}

	public void NotifyLoseEvent()
	{
		if (GameFinished)
			return;
		// As in NotifyWinEvent, the flag is set first, so a LoseEvent listener cannot also trigger
		// a win.
		GameFinished = true;
		if (LoseEvent != null)
			LoseEvent();
		MainGameDebriefData.Create(false);
		if (OnGameFinished != null)
			OnGameFinished(false);
	}

	public void NotifyAvatarAttackFinished()
	{
		if (AvatarAttackFinishedEvent != null)
			AvatarAttackFinishedEvent();
	}

	public void NotifySelectionLockChange(bool locked)
	{
		if (SelectionLockChangeEvent != null)
			SelectionLockChangeEvent(locked);
	}

	public void NotifyRemoveLastConnection(Block block)
	{
		if (RemoveLastConnectionEvent != null)
			RemoveLastConnectionEvent(block);
	}

	public void NotifyNewSpawnedBlock(Block block)
	{
		if (NewSpawnedBlockEvent != null)
			NewSpawnedBlockEvent(block);
	}

	public void NotifyNewSelection(Block block, int sizeOfSelection)
	{
		if (NewSelectionEvent != null)
			NewSelectionEvent(block, sizeOfSelection);
	}

	public void NotifyNewDrag(Block from, Block to)
	{
		if (NewDragEvent != null)
			NewDragEvent(from, to);
	}

	public void NotifyBlockBehaviourChange(BlockBehaviour old, BlockBehaviour now)
	{
		if (OnBlockBehaviourChanged != null)
			OnBlockBehaviourChanged(old, now);
	}

	public void NotifySoftCurrencyEarned(int earned)
	{
		if (SoftCurrencyEarnedEvent != null)
			SoftCurrencyEarnedEvent(earned);
	}

	/// <summary>
	/// Drops every subscriber.
	/// </summary>
	public void Clear()
	{
		// A handler that calls Clear during a Notify does not stop the rest of that call's
		// invocation list. The multicast delegate already read is invoked in full, and only later
		// raises find the event null.
		SelectionFlushEvent = null;
		SelectionVisualFlushEvent = null;
		GridResortedEvent = null;
		GridInitializedEvent = null;
		LoseEvent = null;
		AvatarAttackFinishedEvent = null;
		WinEvent = null;
		NewSelectionEvent = null;
		SelectionLockChangeEvent = null;
		RemoveLastConnectionEvent = null;
		NewSpawnedBlockEvent = null;
		NewDragEvent = null;
		OnContainerFlushed = null;
		OnBlockBehaviourChanged = null;
		OnGameFinished = null;
		SoftCurrencyEarnedEvent = null;
	}
}
