/*
 * On each plating destruction it spawns the kill prefab from the FX pool at the cell's visual
 * position, scaled to Scale. It despawns the prefab after Duration and plays the plating sound if
 * a sound handler exists.
 */
using UnityEngine;

public class PlatingDestoyEffectHandler : MonoBehaviour
{
    public GameObject PlatingKillPrefab;
    public float Scale = 0.1f;
    public float Duration = 1.5f;

    public void Start()
    {
        CoreGameplay.Instance.Grid.Events.PlatingDestroyedEvent += PlatingDestroyedEvent;
    }

    private void PlatingDestroyedEvent(GridElement element)
    {
        startKillAnimation(element);
        if (IrregularSFXHandler.Instance != null)
        {
            IrregularSFXHandler.Instance.OnPlatingKill();
        }
    }


    private void startKillAnimation(GridElement element)
    {
        PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools["FX"];
        Transform effectTransform = pool.Spawn(PlatingKillPrefab.transform, CoreGameplay.Instance.Anchor.transform);

        // Keeps the prefab's own z, so the prefab sets the effect's depth.
        effectTransform.position = new Vector3(element.Container.VisualX, element.Container.VisualY, PlatingKillPrefab.transform.position.z);
        effectTransform.localScale = new Vector3(Scale, Scale, Scale);
        pool.Despawn(effectTransform, Duration, pool.transform);
    }
}
