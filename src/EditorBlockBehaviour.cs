/// <summary>
/// Editor placeholder that never matches. On Start it shows the random-editor visual and then, by
/// type, removes the block, turns the cell into a random coloured block, or stays as a placeholder.
/// </summary>
public class EditorBlockBehaviour : BlockBehaviour
{
    public enum EditorBlockType
    {
        Free,
        RandomColor,
        RandomColorApply
    }

    private readonly EditorBlockType m_type;

    Block m_block;

    public EditorBlockBehaviour(EditorBlockType type) : base()
    {
        Destroyable = true;
        Selectable = false;
        m_type = type;
    }

    public override void Start(Block block)
    {
        base.Start(block);

        m_block = block;
        block.BlockVisual.SetVisual(CoreGameplay.Instance.VisualProvider.BlockEditorRandom, false, true);
        if (m_type == EditorBlockType.Free)
        {
            // Free removes the block from the grid and destroys it right after it started.
            CoreGameplay.Instance.Grid.RemoveBlockFromGrid(block);
            block.DestroyBlock();
        }

        if (m_type == EditorBlockType.RandomColorApply)
        {
            // Uses the stored board position to put a random coloured block at the same cell.
            ColoredBlockBehaviour.ApplyRandomColor(m_block.BlockPositioner.BoardX, m_block.BlockPositioner.BoardY);
        }
    }

    public override bool IsMatchable(Block that, Block other)
    {
        return false;
    }
}
