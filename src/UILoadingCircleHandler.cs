/*
 * Each frame this shows the loading circle while a finishGame or acceptOffer request is pending,
 * and hides it otherwise. SetActive is called only when the state changes.
 */
using UnityEngine;

public class UILoadingCircleHandler : MonoBehaviour {

    public GameObject LoadingCircle;

    void Update()
    {
        if (Priberen.MobileFramework.PMF.Instance == null)
            return;
        bool isActive = LoadingCircle.activeInHierarchy;
        int show = 0;
        show = Mathf.Max(show, Priberen.MobileFramework.PMF.Instance.IsRequestPending("finishGame"));
        show = Mathf.Max(show, Priberen.MobileFramework.PMF.Instance.IsRequestPending("acceptOffer"));
        bool enable = show > 0;
        if (isActive == enable)
            return;

        LoadingCircle.SetActive(enable);
    }
}
