/*
 * Builds the critical damage item and keeps one crit grid element on the board. Create sets the
 * damage multiplier for the item's quality. Once the board is ready, the element is placed on a
 * random container away from the border. CritUsed destroys that element and places a new one, so
 * one element stays in play at a time.
 */
using UnityEngine;
using static Items;

public class CriticalDamage : GameItem
{
    public static readonly string GridElementName = "GridElementCritItem";
    public float DamageMultiplier { get; private set; }
    public Items.Quality Quality { get; set; }

    private CriticalDamage() { }
	private GridElement m_gridElement;

    /// <summary>
    /// A quality outside the three branches leaves DamageMultiplier at 0.
    /// </summary>
    public static CriticalDamage Create(Items.Quality quality)
    {
        CriticalDamage ret = new CriticalDamage();
        ret.Quality = quality;

        // hard code for now
        if (quality == Items.Quality.Common)
            ret.DamageMultiplier = CoreGameplay.Instance.ItemBalancing.CriticalDamageMultiplierCommon;
        if (quality == Items.Quality.Rare)
            ret.DamageMultiplier = CoreGameplay.Instance.ItemBalancing.CriticalDamageMultiplierRare;
        if (quality == Items.Quality.Legend)
            ret.DamageMultiplier = CoreGameplay.Instance.ItemBalancing.CriticalDamageMultiplierLegend;

        return ret;
    }

    public override void Start()
    {
        base.Start();

        if (CoreGameplay.Instance.Grid.Initialized)
            GameBoardInitalized();
    }

    public override void GameBoardInitalized()
    {
        base.GameBoardInitalized();
        createGridElement();
    }

    private void createGridElement()
    {
        m_gridElement = GridElement.Create();
		// The behaviour holds this item, which lets the element reach its multiplier and CritUsed.
		m_gridElement.Behaviour = new CritBehaviour(this);
		m_gridElement.name = GridElementName;
        GridElementContainer container = CoreGameplay.Instance.Grid.GridFinder.GetRandomContainer();
		
        // Random containers are drawn again until one is off the border row and column. With 7
        // columns, BoardX must be between 1 and 5.
        while(
            container.BoardX < 1 ||
            container.BoardY < 1 ||
            container.BoardX >= CoreGameplay.Instance.LevelDataProvider.Columns-1 ||
            container.BoardY >= CoreGameplay.Instance.LevelDataProvider.Rows-1)
		{
			container = CoreGameplay.Instance.Grid.GridFinder.GetRandomContainer();
		}
		
        container.AddElement(m_gridElement, 0.6f);
    }

    public override void Update()
    {
        base.Update();
    }

    public void CritUsed()
    {
        // The used element goes away first, then a fresh one is placed on another random inner
        // container.
        m_gridElement.DestroyGridElement();
        createGridElement();
    }
}
