/*
 * Base component for block spawn effects; BlockFalling waits until Finished, then reads
 * GetCurrentVelocity.
 */
using UnityEngine;

public class AbstractBlockSpawnEffect : MonoBehaviour {

    public bool Finished { get; set; }

    public virtual float GetCurrentVelocity() {
        return 0;
    }
}
