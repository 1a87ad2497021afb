/*
 * Turns the gameplay logic's block-spawn and selection-flush events into separate spawned and used
 * events for the Deathstar, Darts and Cleaner behaviours. Each handler ignores a null block and
 * stores the block in EventInfo before raising anything, so listeners can read it there. It then
 * raises the event whose type matches the behaviour's exact runtime type, so subclasses match
 * none. Start registers with the logic events, and Clear drops every subscriber of all six events
 * at once.
 */
using System;
using UnityEngine;

public class ComboBlockEventFacade : MonoBehaviour 
{
	public delegate void EventHandler();
	
	public event EventHandler DeathstarSpawnedEvent;	
	public event EventHandler DeathstarUsedEvent;
	public event EventHandler DartsSpawnedEvent;	
	public event EventHandler DartsUsedEvent;
	public event EventHandler CleanerSpawnedEvent;	
	public event EventHandler CleanerUsedEvent;
	
	public class EventInformation
	{
		public Block Block{get;set;}
	}
	
	public EventInformation EventInfo {get;set;}
	
	void Start()
	{
		CoreGameplay.Instance.Logic.Events.NewSpawnedBlockEvent += NewSpawnedBlockEvent;
		CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += SelectionVisualFlushEvent;
	}
	
	void OnDestroy()
	{
	
	}
	
	private void SelectionVisualFlushEvent(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
	{
		if(block == null) return;
		Type t = block.Behaviour.GetType();
		
		setupEventInfo(block);

		if(t == typeof(Deathstar))
		{
			if(DeathstarUsedEvent != null)
				DeathstarUsedEvent();
		}
		if(t == typeof(Darts))
		{
			if(DartsUsedEvent != null)
				DartsUsedEvent();
		}
		if(t == typeof(Cleaner))
		{
			if(CleanerUsedEvent != null)
				CleanerUsedEvent();
		}
	}
	
	private void NewSpawnedBlockEvent(Block block)
	{
		if(block == null) return;
		Type t = block.Behaviour.GetType();
		
		setupEventInfo(block);

		if(t == typeof(Deathstar))
		{
			if(DeathstarSpawnedEvent != null)
				DeathstarSpawnedEvent();
		}
		if(t == typeof(Darts))
		{
			if(DartsSpawnedEvent != null)
				DartsSpawnedEvent();
		}
		if(t == typeof(Cleaner))
		{
			if(CleanerSpawnedEvent != null)
				CleanerSpawnedEvent();
		}
	}
	
	/// <summary>
	/// A new EventInformation is made per event, so a listener that kept an earlier one still sees
	/// its old block.
	/// </summary>
	private void setupEventInfo(Block b)
	{
		EventInfo = new EventInformation();
		EventInfo.Block = b;
	}
	
	public void Clear()
	{
		DeathstarSpawnedEvent = null;
		DeathstarUsedEvent = null;
		DartsSpawnedEvent = null;
		DartsUsedEvent = null;
		CleanerSpawnedEvent = null;
		CleanerUsedEvent = null;
	}
}
