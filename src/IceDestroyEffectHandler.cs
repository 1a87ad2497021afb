/*
 * Reacts to ice elements being destroyed by playing a kill animation from the FX pool at the cell.
 * It also hooks the element's visual release, so the resort is locked, a break sound is triggered
 * and the ice visual goes back to its pool only after InterceptTime.
 */
using UnityEngine;

public class IceDestroyEffectHandler : MonoBehaviour
{
    public GameObject IceKillPrefab;
    public string KillAnimation;
    public float InterceptTime = 0.5f;

    public void Start()
    {
        CoreGameplay.Instance.Grid.Events.IceBlockDestroyedEvent += IceBlockDestroyedEvent;
    }

    private void IceBlockDestroyedEvent(GridElement element)
    {
        element.GridVisual.IntersecptRelease = interceptVisual;
        startKillAnimation(element);
    }

    private void interceptVisual(Transform visual, PathologicalGames.SpawnPool pool)
    {
        CoreGameplay.Instance.Grid.ResortBlocker.LockResort();
        // The resort stays blocked for InterceptTime, the same delay used for the visual's despawn
        // below.
        CoreGameplay.Instance.Grid.ResortBlocker.FreeResort(InterceptTime);
        if (IrregularSFXHandler.Instance != null)
        {
            IrregularSFXHandler.Instance.OnIceBreak(InterceptTime);
        }
        pool.Despawn(visual, InterceptTime, pool.transform);
    }


    private void startKillAnimation(GridElement element)
    {
        PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools["FX"];
        Transform effectTransform = pool.Spawn( IceKillPrefab.transform, CoreGameplay.Instance.Anchor.transform );
        Animation animation = effectTransform.gameObject.GetComponentInChildren<Animation>();

        // Container is still set here because the destroyed event fires before the element is
        // detached from its container; the prefab's own z is kept.
        effectTransform.position = new Vector3(element.Container.VisualX, element.Container.VisualY, IceKillPrefab.transform.position.z);

        float time = animation.GetClip(KillAnimation).length;
        animation.Rewind(KillAnimation);
        animation.Play(KillAnimation);

        pool.Despawn(effectTransform, time, pool.transform);
    }
}
