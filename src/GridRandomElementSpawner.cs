using UnityEngine;

/// <summary>
/// Places special elements on random cells when the grid is ready: ice, plating, burn and killer
/// blocks; a hard board gets twice as many.
/// </summary>
public class GridRandomElementSpawner : MonoBehaviour
{
	public bool Hard;
	public int NumberOfElements = 2;

	private void Start()
	{
		CoreGameplay.Instance.Logic.Events.GridInitializedEvent += GridInitializedEvent;
	}

	private void GridInitializedEvent()
	{
		int count = Hard ? NumberOfElements * 2 : NumberOfElements;
		for (int i = 0; i < count; i++)
		{
			GridElementContainer container = CoreGameplay.Instance.Grid.GridFinder.GetRandomContainer();
			switch (Random.Range(0, 4))
			{
				case 0:
					IceGridElement.Create(container);
					break;
				case 1:
					PlatingGridElement.Create(container);
					break;
				case 2:
					if (container.Block != null)
						container.Block.Behaviour = new BurnBehaviour();
					break;
				default:
					if (container.Block != null)
						container.Block.Behaviour = new KillerBlockBehaviour();
					break;
			}
		}
	}
}
