// Spawns next tier of combo block if a combo is reached.

using UnityEngine;

public class ComboBlockHandler : MonoBehaviour
{
	/// <summary>
	/// Static registry through which other scripts reach this handler; Start registers this
	/// instance and OnDestroy clears it.
	/// </summary>
	public static ScriptExistenceHandler<ComboBlockHandler> Instance = new ScriptExistenceHandler<ComboBlockHandler>();
	
	public int	MaxComboNumber{get; set;}

	void Start () 
	{
		CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += BlockFlushed;
		// Assigned in Start, so a value set earlier by another script is overwritten.
		MaxComboNumber = 1000;
		Instance.Notify(this);
	}
	
	void OnDestroy()
	{
		Instance.Clear();
	}
	
	private void BlockFlushed(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
	{
		if(block.Behaviour.SingleTab)
			return;
		
		// Only the last block of a flushed selection spawns the combo block, on that block's cell;
		// e.g. a selection of 5 acts at index 4.
		if(indexOfSelection == sizeOfSelection - 1)
		{	
			int index = getProviderIndex(sizeOfSelection);
			if(index == -1)
			{
				return;
			}

			Block comboBlock = CoreGameplay.Instance.Grid.SetBlock(block.BlockPositioner.BoardX, block.BlockPositioner.BoardY, true);
			comboBlock.Behaviour = Behaviours.Create(CoreGameplay.Instance.BlockDataProvider.Name[index], index);
			
			if(BlockSFXHandler.Instance != null)
				BlockSFXHandler.Instance.OnComboSpawn(comboBlock.Behaviour);
		}
	}
	
	/// <summary>
	/// Picks the largest threshold not above the capped combo size, keeping the first on ties, or
	/// returns -1 if none qualifies; e.g. thresholds {3,5,8} with combo 6 give index 1.
	/// </summary>
	private int getProviderIndex( int comboNumber )
	{
		int cn = Mathf.Min(comboNumber, MaxComboNumber); 
		int currentIndex = -1;
			
		for(int i = 0; i < CoreGameplay.Instance.BlockDataProvider.SpawnAfterComboNumber.Length; i++)
		{
			if(CoreGameplay.Instance.BlockDataProvider.SpawnAfterComboNumber[i] <= cn)
			{
				if(currentIndex == -1)
				{
					currentIndex = i;
					continue;
				}
				if(CoreGameplay.Instance.BlockDataProvider.SpawnAfterComboNumber[i] > CoreGameplay.Instance.BlockDataProvider.SpawnAfterComboNumber[currentIndex])
				{
					currentIndex = i;
				}
			}
		}
		return currentIndex;
	}
}
