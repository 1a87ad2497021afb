/// <summary>
/// Maps each combo-block type to its behaviour class, its prefab and its slot in BlockDataProvider.
/// It installs such a behaviour either on a fresh block at a grid cell or, without a container, as
/// a loose started behaviour. Combo effects also use it to claim target blocks one at a time.
/// </summary>
public class Behaviours
{
    public enum BehaviourType
    {
        Deathstar,
        Darts,
        Cleaner
    }

    public static BlockBehaviour Create(BehaviourType type, int providerIndex)
    {
        switch (type)
        {
            case BehaviourType.Deathstar:
                return new Deathstar(providerIndex);
            case BehaviourType.Darts:
                return new Darts(providerIndex);
            case BehaviourType.Cleaner:
                return new Cleaner(providerIndex);
        }
        return null;
    }

    public static BlockBehaviour Apply(GridElementContainer container, BehaviourType type)
    {
        int index = -1;

        // Scans the whole Name array without breaking, so if a type appears in several slots the
        // last slot wins; a type absent from the provider makes Apply return null.
        for (int i = 0; i < CoreGameplay.Instance.BlockDataProvider.Name.Length; i++)
        {
            if (CoreGameplay.Instance.BlockDataProvider.Name[i] == type)
            {
                index = i;
            }
        }

        if (index == -1)
        {
            return null;
        }

        BlockBehaviour behaviour = Behaviours.Create(CoreGameplay.Instance.BlockDataProvider.Name[index], index);

        // With no container there is no block, so the behaviour is started with null, which
        // ComboBlockBehaviour.Start handles by only loading its balancing values.
        if (container == null)
        {
            behaviour.Start(null);
            return behaviour;
        }

        // SetBlock gives a block at the cell, and the Behaviour setter then attaches the behaviour
        // and starts it if the block has already started.
        Block block = CoreGameplay.Instance.Grid.SetBlock(container.BoardX, container.BoardY, true);
        block.Behaviour = behaviour;

        return block.Behaviour;
    }

    public static void Apply(int x, int y, BehaviourType type)
    {
        Apply(CoreGameplay.Instance.Grid.GetContainer(x, y), type);
    }

    public static UnityEngine.GameObject GetTexture(Behaviours.BehaviourType type)
    {
        switch (type)
        {
            case BehaviourType.Deathstar:
                return CoreGameplay.Instance.VisualProvider.BlockDeathstar;

            case BehaviourType.Darts:
                return CoreGameplay.Instance.VisualProvider.BlockDarts;

            case BehaviourType.Cleaner:
                return CoreGameplay.Instance.VisualProvider.BlockCleaner;
        }

        return null;
    }

    /// <summary>
    /// Claiming is part of the check. With reserveForDismantle true, a passing block is marked, so
    /// later calls on it return false. Null blocks and non-destroyable behaviours are refused.
    /// </summary>
    public static bool CanBeDismantledByComboblock(Block b, bool reserveForDismantle = true)
    {
        if(b == null || !b.Behaviour.Destroyable || b.ReservedByComboBlock)
        {
            return false;
        }
        if(reserveForDismantle) b.ReservedByComboBlock = true;
        return true;
    }
}
