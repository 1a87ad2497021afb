/*
 * Fade rule that keeps the listed chain cells fully visible and gives every other block the
 * manager's default fade. It registers itself with the scene's fade manager when created, and
 * UnShow removes it.
 */
using UnityEngine;

public class TutorialHighlightOnlyChain : BlockFadeoutManager.BlockFadeEvent
{
	private int[][] m_chain;

	private TutorialHighlightOnlyChain()
	{
		// Registration happens in the constructor, before the initializer in Show assigns m_chain.
		BlockFadeoutManager.Find().Add(this);
	}

	public static TutorialHighlightOnlyChain Show(int[][] chain)
	{
		return new TutorialHighlightOnlyChain
		{
			m_chain = chain
		};
	}

	public void UnShow()
	{
		Manager.Remove(this);
	}

	public override void Init()
	{
		base.Init();
	}

	public override float GetFadeFor(Block block)
	{
		int[][] array = m_chain;
		foreach (int[] array2 in array)
		{
			// Linear search; the first cell whose x and y both match returns full visibility.
			if (block.BlockPositioner.BoardX == array2[0] && block.BlockPositioner.BoardY == array2[1])
			{
				return 1f;
			}
		}
		return Manager.DefaultFadeAmount;
	}
}
