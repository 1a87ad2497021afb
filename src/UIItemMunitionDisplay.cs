/*
 * Shows the ColorKiller item's munition. Once the items handler is available, it subscribes to
 * munition changes and item activation, and handles an already active ColorKiller at once.
 * Activation reveals all children, stops listening for activations and shows the current count.
 * When munition reaches its maximum, the fade tween plays.
 */
using UnityEngine;

public class UIItemMunitionDisplay : MonoBehaviour
{

    [SerializeField]
    private UILabel label;

    [SerializeField]
    private UITweener fadeTween;

    void Start()
    {
        ItemsHandler.LazyInstance.Get(script =>
        {
            ItemsHandler.Instance.Events.OnColorKillerMunitionChange += onColorKillerMunitionChange;
            ItemsHandler.Instance.Events.OnItemActivate += onItemActivate;

            GameItem gameItem = ItemsHandler.Instance.GetActive(typeof(ColorKiller));
            if (gameItem != null)
            {
                onItemActivate(gameItem);
            }
        });
    }

    public void Inactive()
    {
        gameObject.SetActive(false);
    }

    private void onItemActivate(GameItem obj)
    {
        ColorKiller colorKiller = obj as ColorKiller;
        if (colorKiller == null)
            return;

        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetActive(true);
        }

        ItemsHandler.Instance.Events.OnItemActivate -= onItemActivate;

        onColorKillerMunitionChange(colorKiller.Munition, colorKiller.MaxMunition);
    }

    private void onColorKillerMunitionChange(int current, int max)
    {
        // Example: current 3 of max 5 shows 2; at 5 of 5 it shows 0 and the fade plays.
        label.text = (max - current).ToString();

        if (current == max)
        {
            fadeTween.PlayForward();
        }
    }
}
