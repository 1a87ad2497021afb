/*
 * Hides the stars progress bar and hire button once the shop data reports no further sidekick to
 * unlock. It re-evaluates on every sidekick shop update, but nothing here shows these objects
 * again.
 */
using UnityEngine;

public class HireSidekickActionsVisibility : MonoBehaviour
{

    public GameObject starsProgressBar;
    public GameObject hireButton;
    public UILabel unlockedAllBuyableSidekicksLabel;

    void Start()
    {
		ClientHandler.Instance.SidekickClient.OnNewSidekickUpdate += UpdateVisibility;
        UpdateVisibility(ClientHandler.Instance.SidekickClient.CurrentSidekickShopData);
    }

	void OnDestroy()
	{
		if (ClientHandler.Instance != null) {
			ClientHandler.Instance.SidekickClient.OnNewSidekickUpdate -= UpdateVisibility;
		}
	}

	void UpdateVisibility(RsSidekickShopInfo data)
    {
        bool noMoreSidekicksToUnlock = string.IsNullOrEmpty(data._getRandomQualifiedSidekick());
		bool hasSidekicksInCollection = data.PlayerSidekicks.Length == data.ShopSidekicks.Length;

        if (noMoreSidekicksToUnlock)
        {
            starsProgressBar.SetActive(false);
            hireButton.SetActive(false);
			// The all-unlocked label is active only while the player and shop counts differ, for
			// example 5 owned of 6 listed.
			unlockedAllBuyableSidekicksLabel.gameObject.SetActive(!hasSidekicksInCollection);
        }
    }
}
