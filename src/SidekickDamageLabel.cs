using UnityEngine;

public abstract class SidekickDamageLabel : MonoBehaviour
{
    private void Awake() { label = this.GetComponent<UILabel>(); }
    /// <summary>
    /// Unity runs Awake first, so label is already cached when UpdateText runs on enable.
    /// </summary>
    private void OnEnable() { UpdateText(); }

    public abstract void UpdateText();
    protected UILabel label;
}
