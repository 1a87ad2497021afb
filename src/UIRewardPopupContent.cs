/*
 * Base reward popup panel whose Init does nothing unless overridden.
 */
using UnityEngine;

public class UIRewardPopupContent : MonoBehaviour
{
    public virtual void Init(ClientMessage message)
    {
    }
}
