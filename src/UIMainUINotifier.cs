using System;
using UnityEngine;

/// <summary>
/// UIMainUINotifier is an object that needs to go into the scene, which sets the current Currency label.
/// </summary>
public class UIMainUINotifier : MonoBehaviour
{
    [SerializeField]
    private GameObject inputBlocker;

    static UIMainUINotifier instance;

    static public Action Awaken = null;

    static GameObject currencyLabel;

    static GameObject m_lastStarted;

    /// <summary>
    /// The first notifier to wake becomes the instance; later copies destroy their own GameObject.
    /// </summary>
    void Awake()
    {
        if (instance == null)
            Init();
        else
            Destroy(gameObject);
    }

    /// <summary>
    /// m_lastStarted tracks the most recently started notifier, which may differ from instance.
    /// HidePanel and ShowPanel act on this object.
    /// </summary>
    private void Start()
    {
        m_lastStarted = this.gameObject;
        ClientHandler.Instance.Currency.OnCurrencyUpdate += ShowCurrency;
        ShowCurrency(ClientHandler.Instance.Currency.CurrentCurrency);
    }

    private void ShowCurrency(ResponseCurrencyData currency)
    {
        currencyLabel.GetComponent<UILabel>().text = LocText.Instance.GetFormattedNumber(currency.CurrentSoftCurrency);
    }

    private void OnDestroy()
    {
        if (ClientHandler.Instance != null)
            ClientHandler.Instance.Currency.OnCurrencyUpdate -= ShowCurrency;
        // The field is cleared only if it still points at this object, so a newer notifier is not
        // forgotten.
        if (m_lastStarted == this.gameObject)
        {
            m_lastStarted = null;
        }
    }

    /// <summary>
    /// Awaken is called after the currency label lookup, so listeners can read GetCurrencyLabel
    /// straight away.
    /// </summary>
    void Init()
    {
        instance = this;
        // Found once by tag when this instance initialises. It stays null if no object has the
        // SoftCurrency tag at that moment.
        currencyLabel = GameObject.FindWithTag("SoftCurrency");
        if(Awaken != null)
            Awaken();
    }

    /// <summary>
    /// Hides the UI in the scene that is bound to this class.
    /// </summary>
    static public void HidePanel()
    {
        if(m_lastStarted != null)
        {
            m_lastStarted.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the UI in the scene that is bound to this class.
    /// </summary>
    static public void ShowPanel()
    {
        if (m_lastStarted != null)
        {
            m_lastStarted.SetActive(true);
        }
    }

    /// <summary>
    /// Show a clear raycast target that blocks all clicks. This is a hotfix for the UI to timer transition problem.
    /// </summary>
    static public void ShowPanelBlocker()
    {
        // Requires a live instance; there is no null check here.
        instance.inputBlocker.SetActive(true);
    }

    /// <summary>
    /// Gets the current instance of the currency label. The instance should change during the UI loading lifetime.
    /// </summary>
    /// <returns>
    /// The instance of the currency label
    /// </returns>
    static public GameObject GetCurrencyLabel()
    {
        return currencyLabel;
    }
}
