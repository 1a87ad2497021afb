using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board: Columns x Rows hex cells, each a GridElementContainer holding at most one block.
/// Blocks fall down (row 0 is the bottom) and new blocks refill from the top.
/// </summary>
public class Grid
{
	public delegate BlockColor ColorChooserHandler();

	private GridElementContainer[,] m_containers;
	private List<BlockColor> m_availableBlockColors;
	private bool m_resortPending;
	private bool m_checkChains;

	/// <summary>
	/// Built in CoreGameplay's field initializer, so nothing here may touch CoreGameplay.Instance.
	/// </summary>
	public Grid()
	{
		Events = new GridContainerEvents();
		GridFinder = new GridFinder(this);
		ResortBlocker = new GridResortBlocker();
		KillerBlockHandler = new KillerBlockHandler();
		ColorChooser = chooseRandomColor;
	}

	public GridContainerEvents Events { get; private set; }
	public GridFinder GridFinder { get; private set; }
	public GridResortBlocker ResortBlocker { get; private set; }
	public KillerBlockHandler KillerBlockHandler { get; private set; }
	public bool Initialized { get; private set; }
	public bool ResortLock { get; set; }
	public float VisualScale { get; private set; }
	public float VisualOffsetX { get; private set; }
	public float VisualOffsetY { get; private set; }
	public ColorChooserHandler ColorChooser { get; set; }

	/// <summary>
	/// Built on first use from the level's colour names, so items starting before the grid see it.
	/// </summary>
	public List<BlockColor> AvailableBlockColors
	{
		get
		{
			if (m_availableBlockColors == null)
			{
				m_availableBlockColors = new List<BlockColor>();
				foreach (string name in CoreGameplay.Instance.LevelDataProvider.BlockNames)
				{
					m_availableBlockColors.Add(new BlockColor(BlockColor.GetTypeFromName(name)));
				}
			}
			return m_availableBlockColors;
		}
	}

	private int Columns { get { return CoreGameplay.Instance.LevelDataProvider.Columns; } }
	private int Rows { get { return CoreGameplay.Instance.LevelDataProvider.Rows; } }

	public void Start()
	{
		calcVisual();
		m_containers = new GridElementContainer[Columns, Rows];
		for (int x = 0; x < Columns; x++)
		{
			for (int y = 0; y < Rows; y++)
			{
				m_containers[x, y] = GridElementContainer.Create(x, y);
				m_containers[x, y].Initalize();
			}
		}

		string[] board = CoreGameplay.Instance.LevelDataProvider.Board;
		for (int x = 0; x < Columns; x++)
		{
			for (int y = 0; y < Rows; y++)
			{
				char cell = board == null ? '.' : board[Rows - 1 - y][x];
				if (cell == '.')
				{
					// a random cell (as the editor's random tiles), where start items may go
					((ColoredBlockBehaviour)SetBlock(x, y, true).Behaviour).RandomEditor = true;
				}
				else
				{
					ColoredBlockBehaviour.ApplyColor(x, y, System.Array.Find(CoreGameplay.Instance.LevelDataProvider.BlockNames, name => name[0] == cell));
				}
			}
		}

		KillerBlockHandler.Start();
		ResortBlocker.Start();
	}

	/// <summary>
	/// The board fills BoardHeight visual units (screen height spans 2) with its bottom at BoardY,
	/// centred horizontally.
	/// </summary>
	private void calcVisual()
	{
		float panelHeight = BlockPositioner.EqTriangleHeight * (2 * Rows + 1);
		float panelWidth = (Columns - 1) * 1.5f + 2.0f;
		VisualScale = CoreGameplay.Instance.m_fBoardHeight / panelHeight;
		VisualOffsetX = -panelWidth * VisualScale / 2.0f;
		VisualOffsetY = CoreGameplay.Instance.m_fBoardY;
	}

	/// <summary>
	/// The grid counts as initialized from its first update, once every other script has started
	/// and subscribed to the initialized event.
	/// </summary>
	public void Update()
	{
		if (!Initialized)
		{
			Initialized = true;
			m_checkChains = true;
			layElements();
			CoreGameplay.Instance.Logic.Events.NotifyGridInitialized();
		}
		ResortBlocker.Update();
		if (m_resortPending && !ResortLock)
		{
			ResortBlocks();
		}
		if (m_checkChains && !m_resortPending && GridFinder.AreAllBlocksOnTheirPosition() && CoreGameplay.Instance.Logic.BlockSelection.IsEmpty())
		{
			m_checkChains = false;
			recolorWithoutChain();
		}
	}

	/// <summary>
	/// The level's elements, laid with their own classes once every other script has subscribed to the
	/// flushes they change: 'i' ice, 'p' plating, 'b' a burn block, 'k' a killer block. Their cells got
	/// a random block in Start, as no colour's initial is lower case.
	/// </summary>
	private void layElements()
	{
		string[] board = CoreGameplay.Instance.LevelDataProvider.Board;
		for (int x = 0; board != null && x < Columns; x++)
		{
			for (int y = 0; y < Rows; y++)
			{
				switch (board[Rows - 1 - y][x])
				{
					case 'i':
						IceGridElement.Create(m_containers[x, y]);
						break;
					case 'p':
						PlatingGridElement.Create(m_containers[x, y]);
						break;
					case 'b':
						m_containers[x, y].Block.Behaviour = new BurnBehaviour();
						break;
					case 'k':
						m_containers[x, y].Block.Behaviour = new KillerBlockBehaviour();
						break;
				}
			}
		}
	}

	/// <summary>
	/// When the settled board holds no chain and no single-tap block, the coloured blocks get new
	/// random colours until a chain can be made.
	/// </summary>
	private void recolorWithoutChain()
	{
		for (int tries = 0; tries < 10 && !chainPossible(); tries++)
		{
			foreach (Block block in GridFinder.AllBlocks())
			{
				if (ColoredBlockBehaviour.IsColoredBlock(block))
				{
					block.SetRandomColor();
				}
			}
		}
	}

	private bool chainPossible()
	{
		int matchNumber = CoreGameplay.Instance.Logic.BlockSelection.MatchNumber;
		foreach (Block block in GridFinder.AllBlocks())
		{
			if (block.Behaviour.SingleTab || ChainDetection.Create(5000, matchNumber).GetLongestChain(block.BlockPositioner.BoardX, block.BlockPositioner.BoardY).Length >= matchNumber)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsInGrid(int x, int y)
	{
		return m_containers != null && x >= 0 && y >= 0 && x < m_containers.GetLength(0) && y < m_containers.GetLength(1);
	}

	public GridElementContainer GetContainer(int x, int y)
	{
		return IsInGrid(x, y) ? m_containers[x, y] : null;
	}

	public Block GetBlock(int x, int y)
	{
		GridElementContainer container = GetContainer(x, y);
		return container == null ? null : container.Block;
	}

	/// <summary>
	/// Puts a new block into the cell; a block already there is destroyed.
	/// </summary>
	public Block SetBlock(int x, int y, bool spawnAtPosition)
	{
		GridElementContainer container = GetContainer(x, y);
		Block old = container.Block;
		Block block = Block.CreateBlock(x, y, spawnAtPosition);
		container.Block = block;
		if (old != null)
		{
			old.DestroyBlock();
		}
		return block;
	}

	public void RemoveBlockFromGrid(Block block)
	{
		GridElementContainer container = GetContainer(block.BlockPositioner.BoardX, block.BlockPositioner.BoardY);
		if (container != null && container.Block == block)
		{
			container.Block = null;
		}
	}

	public List<Block> GetNeighbours(Block block)
	{
		List<Block> neighbours = new List<Block>();
		GridElementContainer container = GetContainer(block.BlockPositioner.BoardX, block.BlockPositioner.BoardY);
		if (container == null)
		{
			return neighbours;
		}
		foreach (GridElementContainer neighbour in GetNeighbourContainer(container))
		{
			if (neighbour.Block != null)
			{
				neighbours.Add(neighbour.Block);
			}
		}
		return neighbours;
	}

	public IEnumerable<GridElementContainer> GetNeighbourContainer(GridElementContainer container)
	{
		int[] xs = new int[6];
		int[] ys = new int[6];
		int x = container.BoardX;
		int y = container.BoardY;
		GridFinder.GetNNeigbour(x, y, out xs[0], out ys[0]);
		GridFinder.GetSNeigbour(x, y, out xs[1], out ys[1]);
		GridFinder.GetNWNeigbour(x, y, out xs[2], out ys[2]);
		GridFinder.GetNENeigbour(x, y, out xs[3], out ys[3]);
		GridFinder.GetSWNeigbour(x, y, out xs[4], out ys[4]);
		GridFinder.GetSENeigbour(x, y, out xs[5], out ys[5]);
		for (int i = 0; i < 6; i++)
		{
			if (IsInGrid(xs[i], ys[i]))
			{
				yield return m_containers[xs[i], ys[i]];
			}
		}
	}

	/// <summary>
	/// Gravity and refill for every column, then the resorted event. While the resort lock is held
	/// the resort waits and runs once the lock is free.
	/// </summary>
	public void ResortBlocks()
	{
		if (ResortLock)
		{
			m_resortPending = true;
			return;
		}
		m_resortPending = false;
		for (int x = 0; x < Columns; x++)
		{
			ResortColumn(x);
		}
		m_checkChains = true;
		CoreGameplay.Instance.Logic.Events.NotifyGridResorted();
	}

	/// <summary>
	/// Moves the blocks of one column down into empty cells (not through cells that hold them
	/// back, such as ice) and spawns new blocks into the cells left empty above.
	/// </summary>
	public void ResortColumn(int x)
	{
		int target = 0;
		for (int y = 0; y < Rows; y++)
		{
			GridElementContainer container = m_containers[x, y];
			if (!container.CanBlocksFallThrough())
			{
				target = y + 1;
				continue;
			}
			Block block = container.Block;
			if (block == null)
			{
				continue;
			}
			if (target < y)
			{
				container.Block = null;
				block.BlockPositioner.SetPosition(x, target, y, false);
				m_containers[x, target].Block = block;
			}
			target++;
		}

		int spawned = 0;
		for (int y = 0; y < Rows; y++)
		{
			GridElementContainer container = m_containers[x, y];
			if (container.Block == null && spawnReaches(x, y))
			{
				Block block = Block.CreateBlock(x, y);
				block.BlockPositioner.SetPosition(x, y, Rows + spawned, false);
				container.Block = block;
				spawned++;
			}
		}
	}

	/// <summary>
	/// New blocks come from above, so they only reach cells with nothing blocking above them.
	/// </summary>
	private bool spawnReaches(int x, int y)
	{
		for (int above = y + 1; above < Rows; above++)
		{
			if (!m_containers[x, above].CanBlocksFallThrough())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Dismantles a single block (if there is one) on behalf of the given source.
	/// </summary>
	public void FlushBlock(Block block, BlockBehaviour source)
	{
		if (block == null)
		{
			return;
		}
		CoreGameplay.Instance.Logic.Dismantler.DismantleBlock(block, source, 0, -1, 0f);
	}

	public BlockColor GetRandomColor()
	{
		return ColorChooser();
	}

	private BlockColor chooseRandomColor()
	{
		return AvailableBlockColors[Random.Range(0, AvailableBlockColors.Count)];
	}
}
