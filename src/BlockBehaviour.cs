/*
 * Base behaviour attached to a Block that carries its type-specific rules and reactions. The
 * public event methods do shared work, such as notifying game logic or the block's own events, and
 * call protected virtual hooks that subclasses override. Board coordinates come from the block's
 * positioner once a block is set, and from stored values before that.
 */
using UnityEngine;

public class BlockBehaviour {
    public BlockBehaviour() {
        // With these defaults the damage and score multipliers and BaseScore are zero, so a block
        // adds neither unless they are changed.
        SingleTab = false;
        Destroyable = false;
        Selectable = true;
        DamageMultiplier = 0.0f;
        ScoreMultiplier = 0.0f;
        BaseScore = 0;
        DstAffectSourroundings = true;
    }

    public bool SingleTab {
        get;
        protected set;
    }

    public bool Destroyable {
        get;
        protected set;
    }

    public bool Selectable {
        get;
        protected set;
    }

    public float DamageMultiplier {
        get;
        set;
    }

    public float ScoreMultiplier {
        get;
        set;
    }

    public int BaseScore {
        get;
        protected set;
    }

    public bool DstAffectSourroundings {
        get;
        set;
    }

    public Block Block {
        get;
        set;
    }

    //utility variable: The position of the block on the grid is attached to the Block itself.

    public int BoardX {
        // While no Block is attached, the value stored by the setter is returned; once attached,
        // the live positioner value wins and the setter has no visible effect.
        get { return (Block == null) ? m_boardX : Block.BlockPositioner.BoardX; }
        set { m_boardX = value; }
    }
    public int BoardY {
        get { return (Block == null) ? m_boardY : Block.BlockPositioner.BoardY; }
        set { m_boardY = value; }
    }

    //end of utility variables.
    private int m_boardX;
    private int m_boardY;

    public virtual void Start(Block block) {
    }

    public virtual void SetOnBlock(Block block) {
        Block = block;
        // Snapshots the grid position into the fallback fields, so the coordinates stay readable
        // if Block is later set to null.
        BoardX = block.BlockPositioner.BoardX;
        BoardY = block.BlockPositioner.BoardY;
    }


    #region Base events for blocks

    public void BlockSelected(Block block, int sizeOfSelection) {
        // Game logic hears of the new selection before the subclass hook runs.
        CoreGameplay.Instance.Logic.Events.NotifyNewSelection(block, sizeOfSelection);
        BlockSelectedBehaviour(block, sizeOfSelection);
    }

    public void BlockFlushed(Block block, int indexOfSelection, int sizeOfSelection) {
        // The subclass hook runs before the block's flushed event fires, so subscribers see any
        // changes the behaviour makes.
        BlockFlushedBehaviour(block, indexOfSelection, sizeOfSelection);
        block.Events.NotifyBlockFlushed();
    }

    public void BlockVisualFlushed(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection) {
        BlockVisualFlushedBehaviour(block, source, indexOfSelection, sizeOfSelection);
    }

    protected virtual void BlockSelectedBehaviour(Block block, int sizeOfSelection) {
    }

    protected virtual void BlockFlushedBehaviour(Block block, int indexOfSelection, int sizeOfSelection) {
    }

    protected virtual void BlockVisualFlushedBehaviour(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection) {
    }

    #endregion

    #region Base actions

    // Called in order to dismiss the block from being flushed. Returns if this should happen.
    public virtual bool DismantleBlock(Block b) {
        return true;
    }

    // Check if the other block is matchable to this block
    public virtual bool IsMatchable(Block that, Block other) {
        // Defers to the other block's own check, passing this behaviour's block as the argument.
        return other.IsMatchable(that);
    }

    public virtual void Update() {
    }

    #endregion

    public virtual void RemovedFromBlock(Block block) {
    }
}
