/*
 * Provides neighbour, walking, distance and scanning helpers for a board of offset columns, where
 * odd columns sit half a row higher than even ones. The six static neighbour functions encode that
 * offset, and GetAllBlocks, IsNeighbour and GetYPosition agree with it. GetAllBlocks and
 * IsSpecialBlock read the Grid passed to the constructor. The other lookups read
 * CoreGameplay.Instance's grid and level size, sweeping column by column and row by row within
 * each column.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// El Helper !
/// Findet Nachbarn etc
/// </summary>
public class GridFinder
{
	private readonly Grid m_grid;

	/// <summary>
	/// N and S stay in the same column, W diagonals step one column left and E diagonals step one
	/// column right.
	/// </summary>
	public enum Direction { N, S, NW, NE, SW, SE }

	public GridFinder(Grid grid)
	{
		m_grid = grid;
	}

	/// <summary>
	/// The neighbour helpers do no bounds checks, so callers such as GetAllBlocks must test the
	/// result with IsInGrid.
	/// </summary>
	public static void GetNNeigbour(int x, int y, out int ox, out int oy)
	{
		ox = x;
		oy = y + 1;
	}

	public static void GetSNeigbour(int x, int y, out int ox, out int oy)
	{
		ox = x;
		oy = y - 1;
	}

	/// <summary>
	/// Diagonal steps depend on the parity of x. From even column 2, row 3, NW is (1,3). From odd
	/// column 3, row 3, NW is (2,4), because the odd column is raised half a row.
	/// </summary>
	public static void GetNWNeigbour(int x, int y, out int ox, out int oy)
	{
		if (x % 2 == 0)
		{
			ox = x - 1;
			oy = y;
		}
		else
		{
			ox = x - 1;
			oy = y + 1;
		}
	}

	public static void GetSWNeigbour(int x, int y, out int ox, out int oy)
	{
		if (x % 2 == 0)
		{
			ox = x - 1;
			oy = y - 1;
		}
		else
		{
			ox = x - 1;
			oy = y;
		}
	}

	public static void GetNENeigbour(int x, int y, out int ox, out int oy)
	{
		if (x % 2 == 0)
		{
			ox = x + 1;
			oy = y;
		}
		else
		{
			ox = x + 1;
			oy = y + 1;
		}
	}

	public static void GetSENeigbour(int x, int y, out int ox, out int oy)
	{
		if (x % 2 == 0)
		{
			ox = x + 1;
			oy = y - 1;
		}
		else
		{
			ox = x + 1;
			oy = y;
		}
	}

	/// <summary>
	/// Walks from origin one neighbour at a time and collects the containers it passes, without
	/// origin itself. The walk stops after distance steps, or after max(Rows, Columns) steps when
	/// distance is -1, or at the first coordinate outside the grid. Null containers are added only
	/// when ignoreNull is set. Example: origin (2,3), NE, distance 2 visits (3,3) and then (4,4).
	/// </summary>
	public List<GridElementContainer> GetAllBlocks(GridElementContainer origin, Direction direction, int distance = -1, bool ignoreNull=false)
	{
        List<GridElementContainer> retVal = new List<GridElementContainer>();

        int distMax = distance == -1 ? Mathf.Max(CoreGameplay.Instance.LevelDataProvider.Rows, CoreGameplay.Instance.LevelDataProvider.Columns) : distance;
        int x = origin.BoardX;
        int y = origin.BoardY;

        for (int dist = 0; dist < distMax; dist++)
        {
            int newX = 0;
            int newY = 0;

            // compute neigbour
            switch (direction)
            {
                case Direction.N:
                    GetNNeigbour(x, y, out newX, out newY);
                    break;

                case Direction.S:
                    GetSNeigbour(x, y, out newX, out newY);
                    break;

                case Direction.NE:
                    GetNENeigbour(x, y, out newX, out newY);
                    break;

                case Direction.NW:
                    GetNWNeigbour(x, y, out newX, out newY);
                    break;

                case Direction.SW:
                    GetSWNeigbour(x, y, out newX, out newY);
                    break;

                case Direction.SE:
                    GetSENeigbour(x, y, out newX, out newY);
                    break;
            }

            if (m_grid.IsInGrid(newX, newY) == false)
                break;

            GridElementContainer block = m_grid.GetContainer(newX, newY);
            if(block != null || ignoreNull)
                retVal.Add(block);

            // Stepping on from the new cell rather than from the origin is what makes diagonal
            // walks switch their row change with each column parity.
            x = newX;
            y = newY;
        }

	    return retVal;
	}

	/// <summary>
	/// Returns 0 when either block is null, the same value as for two blocks in the same cell.
	/// </summary>
	public float GetDistance(Block a, Block b)
	{
        if (a == null || b == null)
            return 0;

        return GetDistance(a.BlockPositioner.BoardX, a.BlockPositioner.BoardY, b.BlockPositioner.BoardX, b.BlockPositioner.BoardY);
    }

    public float GetDistance(Block a, GridElementContainer b)
    {
        if (a == null || b == null)
            return 0;

        return GetDistance(a.BlockPositioner.BoardX, a.BlockPositioner.BoardY, b.BoardX, b.BoardY);
    }

    /// <summary>
    /// Maps both cells to board-space points and returns their Euclidean distance. For example,
    /// (0,0) to (1,0) gives the square root of EqTriangleHeight squared plus 0.25, because the odd
    /// column is raised by 0.5.
    /// </summary>
    public float GetDistance(int blockAX, int blockAY, int blockBX, int blockBY)
    {
        Vector2 a = new Vector2(GetXPosition(blockAX, blockAY), GetYPosition(blockAX, blockAY));
        Vector2 b = new Vector2(GetXPosition(blockBX, blockBY), GetYPosition(blockBX, blockBY));

        return Vector2.Distance(a, b);
    }

    public float GetXPosition(int blockX, int blockY)
    {
		return blockX * BlockPositioner.EqTriangleHeight;
    }

    /// <summary>
    /// Rows are one unit apart and odd columns add 0.5, so cell (3,2) maps to y 2.5.
    /// </summary>
    public float GetYPosition(int blockX, int blockY)
    {
        float tempY = 0;
        
        tempY = blockY;
        if (blockX % 2 == 1)
            tempY += 0.5f;
        
        return tempY;
    }

    /// <summary>
    /// Identical coordinates return the same flag. Otherwise the check branches on A's column
    /// parity with the same offsets as the static neighbour helpers.
    /// </summary>
    public bool IsNeighbour(int blockAX, int blockAY, int blockBX, int blockBY, bool same = false)
    {
        if (blockAX == blockBX && blockAY == blockBY)
            return same;

        // An odd A touches side cells at rows y and y+1, so A (3,3) touches (2,3), (2,4), (4,3)
        // and (4,4). An even A touches side cells at rows y and y-1.
        if (blockAX % 2 == 1)
        {
            if (blockAX == blockBX-1 && blockAY == blockBY-1)
                return true;
            if (blockAX == blockBX+1 && blockAY == blockBY)
                return true;
            if (blockAX == blockBX-1 && blockAY == blockBY)
                return true;
            if (blockAX == blockBX+1 && blockAY == blockBY-1)
                return true;
            if (blockAX == blockBX && blockAY == blockBY+1)
                return true;
            if (blockAX == blockBX && blockAY == blockBY-1)
                return true;
        }
        else
        {
            if (blockAX == blockBX-1 && blockAY == blockBY)
                return true;
            if (blockAX == blockBX-1 && blockAY == blockBY+1)
                return true;
            if (blockAX == blockBX+1 && blockAY == blockBY)
                return true;
            if (blockAX == blockBX+1 && blockAY == blockBY+1)
                return true;
            if (blockAX == blockBX && blockAY == blockBY+1)
                return true;
            if (blockAX == blockBX && blockAY == blockBY - 1)
                return true;
        }

        return false;
    }

    public bool IsNeighbour(Block a, Block b, bool same=false)
    {
        return IsNeighbour(a.BlockPositioner.BoardX, a.BlockPositioner.BoardY, b.BlockPositioner.BoardX, b.BlockPositioner.BoardY, same);
    }

    /// <summary>
    /// Returns true only for an occupied cell whose behaviour's exact type is not
    /// ColoredBlockBehaviour. An empty cell gives false, and a subclass of ColoredBlockBehaviour
    /// counts as special.
    /// </summary>
    public bool IsSpecialBlock(int x, int y)
    {
        Block foundBlock = m_grid.GetBlock(x,y);
        if (foundBlock == null)
            return false;

        return !foundBlock.Behaviour.GetType().Equals(typeof(ColoredBlockBehaviour));
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound, so x is 0..Columns-1 and y is 0..Rows-1.
    /// </summary>
    public GridElementContainer GetRandomContainer()
    {
        int x = UnityEngine.Random.Range(0, CoreGameplay.Instance.LevelDataProvider.Columns);
        int y = UnityEngine.Random.Range(0, CoreGameplay.Instance.LevelDataProvider.Rows);

        return CoreGameplay.Instance.Grid.GetContainer(x, y);
    }

    /// <summary>
    /// Returns false while the resort lock is set or the dismantler still has work. After that it
    /// fails on the first block that is not at its position, unless exceptNewlySpawned is set and
    /// that block is newly spawned. Every in-range cell must yield a container, because
    /// container.Block is read without a null check.
    /// </summary>
    public bool AreAllBlocksOnTheirPosition(bool exceptNewlySpawned = false)
    {
        if (CoreGameplay.Instance.Grid.ResortLock)
            return false;

        if (CoreGameplay.Instance.Logic.Dismantler.Empty == false)
            return false;

        for (int col = 0; col < CoreGameplay.Instance.LevelDataProvider.Columns; col++)
        {
            for (int row = 0; row < CoreGameplay.Instance.LevelDataProvider.Rows; row++)
            {
                GridElementContainer container = CoreGameplay.Instance.Grid.GetContainer(col, row);
                if (container.Block == null)
                    continue;

                if (!container.Block.BlockPositioner.OnPosition)
                {
                    if (!exceptNewlySpawned || !container.Block.NewlySpawned)
                        return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Checks a single column only. ignoreResort skips both the lock test and the dismantler test.
    /// </summary>
    public bool AreAllBlocksOnTheirPosition(int column, bool exceptNewlySpawned = false, bool ignoreResort = false)
    {
        if (!ignoreResort)
        {
            if (CoreGameplay.Instance.Grid.ResortLock)
                return false;

            if (CoreGameplay.Instance.Logic.Dismantler.Empty == false)
                return false;
        }

        for (int row = 0; row < CoreGameplay.Instance.LevelDataProvider.Rows; row++)
        {
            GridElementContainer container = CoreGameplay.Instance.Grid.GetContainer(column, row);
            if (container.Block == null)
                continue;

            if (!container.Block.BlockPositioner.OnPosition)
            {
                if (!exceptNewlySpawned || !container.Block.NewlySpawned)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Yields lazily, so the grid is read as enumeration proceeds and changes made mid-iteration
    /// are seen.
    /// </summary>
    public static IEnumerable<Block> AllBlocks()
    {
        for (int col = 0; col < CoreGameplay.Instance.LevelDataProvider.Columns; col++)
        {
            for (int row = 0; row < CoreGameplay.Instance.LevelDataProvider.Rows; row++)
            {
                Block b = CoreGameplay.Instance.Grid.GetBlock(col, row);
                if(b == null)
                    continue;

                yield return b;
            }
        }
    }

    public static IEnumerable<GridElementContainer> AllGridContainer()
    {
        for (int col = 0; col < CoreGameplay.Instance.LevelDataProvider.Columns; col++)
        {
            for (int row = 0; row < CoreGameplay.Instance.LevelDataProvider.Rows; row++)
            {
                yield return CoreGameplay.Instance.Grid.GetContainer(col, row);
            }
        }
    }

    public static bool ContainsGridElement(System.Type gridElementBehaviour, IEnumerable<GridElementContainer> container)
    {
        foreach (GridElementContainer gridElement in container)
        {
            if(gridElement.ContainsGridElement(gridElementBehaviour))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Compares exact runtime types, so a derived behaviour does not match.
    /// </summary>
    public static bool ContainsBlock(System.Type blockBehaviour, IEnumerable<Block> blocks)
    {
        foreach (Block block in blocks)
        {
            if (block.Behaviour.GetType() == blockBehaviour) return true;
        }

        return false;
    }

    /// <summary>
    /// Gives me's index among blocks of the same exact behaviour type, in AllBlocks order. With
    /// same-type blocks in columns 0, 1 and 2 and me in column 2, the result is 2. A block that is
    /// not found also returns 0.
    /// </summary>
    public static int GetOrderInGrid(Block me)
    {
        int index = 0;
        foreach (Block b in AllBlocks())
        {
            if (b == me) return index;
            if (b.Behaviour.GetType() == me.Behaviour.GetType()) index++;
        }

        return 0;
    }
}
