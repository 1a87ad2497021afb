/// <summary>
/// Holds the sidekick events and raises them through Notify methods that do nothing when there are
/// no subscribers. SidekicksHandler owns one instance and raises spawn and damage-multiplier
/// changes itself. Clear drops every subscriber and is called when the handler is destroyed.
/// </summary>
public class SidekicksEvents
{
    public delegate void SidekicksHandler(SidekickBehaviour sidekick);

    public event SidekicksHandler SideKickStartsAttackEvent;
    public event SidekicksHandler SidekickSpawnedEvent;
    public event System.Action OnSidekickDamageMultiplierChanged;

    public void NotifySidekickStartsAttack(SidekickBehaviour sidekick)
    {
        if (SideKickStartsAttackEvent != null)
        {
            SideKickStartsAttackEvent(sidekick);
        }
    }

    public void NotifySidekickSpawned(SidekickBehaviour sidekick)
    {
        if (SidekickSpawnedEvent != null)
        {
            SidekickSpawnedEvent(sidekick);
        }
    }

    public void NotifySidekickDamageMultiplierChanged()
    {
        if (OnSidekickDamageMultiplierChanged != null)
        {
            OnSidekickDamageMultiplierChanged();
        }
    }

    internal void Clear()
    {
        SideKickStartsAttackEvent = null;
        SidekickSpawnedEvent = null;
        OnSidekickDamageMultiplierChanged = null;
    }
}
