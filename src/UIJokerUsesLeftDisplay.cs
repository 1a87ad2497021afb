/*
 * Shows how many joker uses are left. Once the items handler is available, it subscribes to joker
 * use and item activation, and initializes for an already active joker item. Initialization
 * reveals the children, drops the activation listener and shows UsesLeft. A negative amount plays
 * the fade tween instead of updating the text.
 */
using UnityEngine;

public class UIJokerUsesLeftDisplay : MonoBehaviour
{

    [SerializeField]
    private UILabel label;

    [SerializeField]
    private UITweener fadeTween;

    void Start()
    {
        ItemsHandler.LazyInstance.Get(script =>
        {
            AddEventListeners();

            GameItem gameItem = ItemsHandler.Instance.GetActive(typeof(JokerItemHandler));
            if (gameItem != null)
            {
                Initialize(gameItem);
            }
        });

        // Disabling the component does not stop the lazy callback or the event handlers from
        // running.
        enabled = false;
    }

    public void Inactive()
    {
        gameObject.SetActive(false);
    }

    private void AddEventListeners()
    {
        ItemsHandler.Instance.Events.JokerUsed += UpdateHUD;
        ItemsHandler.Instance.Events.OnItemActivate += Initialize;
    }

    private void UpdateHUD(int labelAmount)
    {
        // Zero still shows as 0; only a value below zero triggers the fade.
        if (labelAmount >= 0)
        {
            label.text = labelAmount.ToString();
        }
        else
        {
            fadeTween.PlayForward();
        }

    }

    private void Initialize(GameItem obj)
    {
        JokerItemHandler jokerItem = obj as JokerItemHandler;
        if (jokerItem == null)
            return;

        ActiveChildren();

        ItemsHandler.Instance.Events.OnItemActivate -= Initialize;

        UpdateHUD(jokerItem.UsesLeft);
    }

    private void ActiveChildren()
    {
        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetActive(true);
        }
    }
}
