/*
 * Sets the sorting order on this object's renderer and, optionally, on its direct children, and
 * can restart the particle systems in its children each time the object is enabled.
 */
using UnityEngine;

public class BlockRenderLayerer : MonoBehaviour {

    public int RenderLayer = 4;
    public bool ForAllChildren = true;
    public bool ParticlePlayOnStart;

    // Use this for initialization
    void Start() {
        // Without a renderer on this object, the children are left untouched too.
        if (renderer == null) { return; }
        renderer.sortingOrder = RenderLayer;
        if (ForAllChildren) {
            foreach (Transform trnasform in transform) {
                if (trnasform.gameObject.renderer != null) {
                    trnasform.gameObject.renderer.sortingOrder = RenderLayer;
                }
            }
        }
    }

    private void OnEnable() {
        if (ParticlePlayOnStart) {
            // Inactive children are included, and each system is stopped and rewound so it plays
            // from the beginning.
            ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem particle in particles) {
                particle.Stop();
                particle.time = 0;
                particle.Play();
            }
        }
    }
}
