/*
 * Scene-wide owner of the active game items. It creates each item through its type's factory,
 * keeps at most one item per class, ticks the items every frame and forwards grid initialization
 * to them. Start activates the items listed by the avatar data provider and then notifies anything
 * waiting on LazyInstance; items bought later join through AddItem. Item events go through the
 * ItemEvents component on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ItemEvents))]
public class ItemsHandler : MonoBehaviour
{
    public static ItemsHandler Instance;

    public static ScriptExistenceHandler<ItemsHandler> LazyInstance = new ScriptExistenceHandler<ItemsHandler>();

    private ItemEvents m_events;
    public ItemEvents Events
    {
        get { return m_events; }
    }

    private readonly List<GameItem> m_listGameItems = new List<GameItem>();

    public void Awake()
    {
        // A second instance only logs a message and then replaces the static reference.
        if (Instance != null)
        {
            Debug.Log("The item handler is already instanciated.");
        }

        Instance = this;


        m_events = GetComponent<ItemEvents>();
    }

    public void Start()
    {
        CoreGameplay.Instance.ProviderHandler.WorldMapLoader.SetItemsNoLongerInjectable();

        CoreGameplay.Instance.Logic.Events.GridInitializedEvent += GridInitializedEvent;

        // ActiveItems and QualityOfTheItems are parallel arrays: the item at index i gets the
        // quality at the same index, so QualityOfTheItems needs at least as many entries.
        for (int i = 0; i < CoreGameplay.Instance.AvatarDataProvider.ActiveItems.Length; ++i)
        {
            AddItem(CoreGameplay.Instance.AvatarDataProvider.ActiveItems[i],
                    CoreGameplay.Instance.AvatarDataProvider.QualityOfTheItems[i]);
        }

        // Notified last, so waiters see the handler with its starting items already active.
        LazyInstance.Notify(this);
    }

    public void OnDestroy()
    {
        LazyInstance.Clear();

        Instance = null;
        Events.Clear();
    }

    /// <summary>
    /// Listeners of OnItemActivate receive null when the type is not implemented or its class is
    /// already active.
    /// </summary>
    public void AddItem(Items.Type type, Items.Quality quality)
    {
        GameItem gameItem = internStart(type, quality);
        Events.NotifyItemActivate(gameItem);
    }

    private void GridInitializedEvent()
    {
        foreach (GameItem item in m_listGameItems)
        {
            item.GameBoardInitalized();
        }
    }

    private void Update()
    {
        foreach (GameItem item in m_listGameItems)
        {
            item.Update();
        }
    }

    private GameItem internStart(Items.Type type, Items.Quality quality)
    {
        GameItem item = null;

        // The factory runs before the duplicate check. Side effects of a Create call, such as
        // SidekickPowerup setting SidekicksHandler values, therefore happen even for an item that
        // is then rejected.
        switch (type)
        {
            case Items.Type.ColorKiller:
                item = ColorKiller.Create(quality);
                break;
            case Items.Type.MoreGreen:
                item = MoreGreen.Create(quality);
                break;
            case Items.Type.StartItems:
                item = StartItems.Create(quality);
                break;
            case Items.Type.SidekickPowerup:
                item = SidekickPowerup.Create(quality);
                break;
            case Items.Type.SidekickRespawn:
                item = SidekickRespawn.Create(quality);
                break;
            case Items.Type.Dodge:
                item = Dodge.Create(quality);
                break;
            case Items.Type.CriticalDamage:
                item = CriticalDamage.Create(quality);
                break;
            case Items.Type.Joker:
                item = JokerItemHandler.Create(quality, true);
                break;
            default:
                Debug.LogError(type + " not implemented!");
                return null;
        }

        // Duplicates are judged by exact runtime class, not by quality, so a second Dodge of
        // another quality is rejected.
        foreach (GameItem activeItem in m_listGameItems)
        {
            if (activeItem.GetType() == item.GetType())
            {
                Debug.LogError("An duplicate item detected!");
                return null;
            }
        }

        // Started before it joins the list, so it is not ticked or told about grid initialization
        // until its Start has run.
        item.Start();
        m_listGameItems.Add(item);

        return item;
    }

    /// <summary>
    /// Matches the exact class only; passing a base class returns null.
    /// </summary>
    public GameItem GetActive(System.Type gameItem)
    {
        foreach (GameItem item in m_listGameItems)
        {
            if (item.GetType() == gameItem)
            {
                return item;
            }
        }

        return null;
    }
}
