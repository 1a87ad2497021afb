/*
 * Base for visual effects; BlockVisual calls SetOn on attach and RemovedFrom on release.
 */
using UnityEngine;

public class VisualEffectHandler : MonoBehaviour
{
    public virtual void SetOn(GameObject logicComponent)
	{
	}

    public virtual void RemovedFrom(GameObject logicComponent)
    { 
    }
}
