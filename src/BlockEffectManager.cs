/*
 * Holds no state; both the constructor and Update are empty.
 */
using UnityEngine;

public class BlockEffectManager {

    public BlockEffectManager() {
    }

    public void Update() {
    }
}
