/*
 * Keeps a joker on the board until its balanced number of uses runs out. The first joker is placed
 * when the board is ready. When a joker block is used, or a placement fails, a new one is tried on
 * the next grid resort. Each successful placement, and the final report once uses reach 0,
 * decrements the count.
 */
using static Items;

public class JokerItemHandler : GameItem
{
    private JokerItemHandler(Items.Quality quality)
    {
        m_quality = quality;
    }

    /// <summary>
    /// Passed to Joker.Create until the first successful placement, then cleared.
    /// </summary>
    bool m_forceCreate = false;
    Items.Quality m_quality;
    int m_numberOfUsesLeft;
    bool m_spawnNewJoker = false;

    public int UsesLeft { get { return m_numberOfUsesLeft; } }

    public static JokerItemHandler Create(Items.Quality quality, bool forceCreate = false)
    {
        return new JokerItemHandler(quality) { m_forceCreate = forceCreate };
    }

    public override void Start()
    {
        base.Start();

        m_numberOfUsesLeft = CoreGameplay.Instance.ItemBalancing.GetNumberOfJokerUses(m_quality);

        // The balanced count is loaded first, so a placement here uses up one of its uses.
        if (CoreGameplay.Instance.Grid.Initialized)
            GameBoardInitalized();
        
        CoreGameplay.Instance.Logic.Events.GridResortedEvent += GridResortedEvent;
    }


    private void GridResortedEvent()
    {
        if (!m_spawnNewJoker)
            return;

        // If a placement fails, the flag stays set and the next resort tries again.
        if (m_numberOfUsesLeft > 0)
        {
            CreateNewItem();
        }
        else if (m_numberOfUsesLeft == 0)
        {
            // At 0 this reports once more and the count drops to -1. After that, neither branch
            // runs on later resorts.
            ReportItemUsed();
        }
    }

    void CreateNewItem()
    {
        bool success = Joker.Create(m_quality, this, m_forceCreate);

        if (success)
        {
            ReportItemUsed();
            m_spawnNewJoker = false;
            m_forceCreate = false;
        }
    }

    void ReportItemUsed()
    {
        m_numberOfUsesLeft--;
        ItemsHandler.Instance.Events.NotifyJokerUsed(m_numberOfUsesLeft);
    }

    public override void GameBoardInitalized()
    {
        base.GameBoardInitalized();

        if (Joker.Create(m_quality, this, m_forceCreate))
        {
            m_forceCreate = false;
            // Unlike ReportItemUsed, this decrement sends no NotifyJokerUsed.
            m_numberOfUsesLeft--;
        }
        else
            m_spawnNewJoker = true;
    }

    public void JokerBlockUsed()
    {
        m_spawnNewJoker = true;
    }
}
