/*
 * Collects request and network errors reported by the framework into a queue and drains it once
 * per frame in Update. With soft handling on, each queued error is either dropped by the whitelist
 * or passed to the SoftErrorHandler on the same GameObject. With soft handling off, any queued
 * error loads the error scene, and this happens once. Request errors pass a criticality check
 * before they are queued, and ThrowCriticalError also turns soft handling off so the next Update
 * takes the fatal path. Currency shortfalls follow a separate path: events wired in Awake open the
 * real-money shop.
 */
using UnityEngine;
using Priberen.MobileFramework;
using System;
using System.Collections.Generic;

public class ClientErrorHandler : MonoBehaviour
{
    public event Action OnInsufficientSoftCurrency;
    public event Action OnInsufficientHardCurrency;

    const string GameObjectName = "ErrorHandler";

    /// <summary>
    /// Starts as false, so until something sets HandleSoft to true, any queued error leads to the
    /// fatal error scene.
    /// </summary>
    bool m_bHandleSoft = false;
    /// <summary>
    /// First-in, first-out queue of pending errors: ThrowError appends, HandleFatalError pushes to
    /// the front, and Update removes from the front.
    /// </summary>
    LinkedList<OccuredError> m_errors = new LinkedList<OccuredError>();

    readonly ErrorRequestErrorExceptions m_errorExceptions = new ErrorRequestErrorExceptions();
    readonly ErrorMessageWhitelist m_errorWhitelist = new ErrorMessageWhitelist();

    /// <summary>
    /// The last error taken off the queue in soft mode; only the debug button in OnGUI reads it.
    /// </summary>
    OccuredError m_lastError = null;

    /// <summary>
    /// Set once Instance has found or built the handler; after that, Instance returns null instead
    /// of rebuilding it if the component was destroyed.
    /// </summary>
    static bool m_created = false;
    /// <summary>
    /// Static, so a second component's Awake sees true and reports a duplicate instead of
    /// subscribing again.
    /// </summary>
    static bool m_wokenUp = false;

    static public bool ShowDebugErrorMessage = false;

    static ClientErrorHandler m_instance;

    public static SoftErrorHandler SoftErrorHandlerInstance;

    /// <summary>
    /// Latches after the first fatal handling; from then on HandleFatalError and Update do nothing,
    /// so the queue is no longer drained.
    /// </summary>
    bool m_fatalErrorHandled = false;

    public bool HandleSoft
    {
        get
        {
            return m_bHandleSoft;
        }
        set
        {
            // Turning soft handling off while errors are queued only logs; the value is still set,
            // and those errors take the fatal path on the next Update.
            if (value == false)
            {
                if (m_errors.Count != 0)
                {
                    Debug.LogError("The errorhandler should not be reset to soft handle, until every error is handled");
                }
            }
            m_bHandleSoft = value;
        }
    }

    public static ClientErrorHandler Instance
    {
        get
        {
            if (m_instance != null)
            {
                return m_instance;
            }
            else if (m_created)
            {
                return null;
            }
            else
            {
                // Reuses an existing object with this name; otherwise creates one carrying both
                // handler components, so SoftErrorHandlerInstance can be fetched from it.
                GameObject handler = GameObject.Find(GameObjectName);

                if (handler == null)
                {
                    handler = new GameObject(GameObjectName, typeof(ClientErrorHandler), typeof(SoftErrorHandler));
                }

                // Kept across scene loads, so the queue and the framework subscriptions survive
                // loading MenuError or MenuMain.
                DontDestroyOnLoad(handler);

                m_instance = handler.GetComponent<ClientErrorHandler>();
                SoftErrorHandlerInstance = handler.GetComponent<SoftErrorHandler>();

                m_created = true;

                return m_instance;
            }
        }
    }

    public class OccuredError
    {
        public OccuredError(string request, int error, bool networkError)
        {
            ErroneousRequest = request;
            Error = error;
            NetworkError = networkError;
        }

        public string ErroneousRequest { get; private set; }
        public int Error { get; private set; }
        public bool NetworkError { get; private set; }
    }

    public OccuredError CurrentError
    {
        // Front of the queue, or null when it is empty; an error passed to HandleFatalError is
        // placed at the front and so is returned here.
        get { return m_errors.Count > 0 ? m_errors.First.Value : null; }
    }

    private void Awake()
    {
        if (m_wokenUp)
        {
            // Queued on this duplicate with soft handling off, so its own Update loads the error
            // scene; the currency handlers and framework subscriptions below are not wired for it.
            ThrowCriticalError("duplicated error handler!", (int)ErrorCode.CLIENT_ERROR, false);
            Debug.LogError("Errorhandler is in the scene already!");
            return;
        }

        // The hard-currency response does not open the shop if the real-money shop UI is already
        // open; the soft-currency response below always opens it.
        OnInsufficientHardCurrency += delegate
        {
            AdditiveUI shopOpen = AdditiveUI.GetUIInstance("MenuRealmoneyShop");
            if(shopOpen != null && shopOpen.IsOpen)
            {
                return;
            }

            UIRealmoneyShop.OpenForMissingCurrency();
        };

        OnInsufficientSoftCurrency += delegate
        {
            UIRealmoneyShop.OpenForMissingCurrency();
        };

        // The framework may not exist yet, so hooking its error events is deferred to its creation
        // event.
        if (PMF.Instance == null)
        {
            PMF.OnPMFCreation += OnPMFCreation;
        }
        else
        {
            OnPMFCreation();
        }

        m_wokenUp = true;
    }

    private void OnDestroy()
    {
        // Clears the static reference only if it points at this component; m_created stays true,
        // so Instance returns null afterwards.
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    void OnPMFCreation()
    {
        PMF.Instance.OnNetworkError += OnNetworkError;
        PMF.Instance.OnRequestError += OnRequestError;
    }

    void OnGUI()
    {
        if (!ShowDebugErrorMessage)
        {
            return;
        }

        if (m_lastError == null)
        {
            return;
        }

        string errorMessage = "Request: '" + m_lastError.ErroneousRequest + "' Error: '" + m_lastError.Error.ToString() + "'";

        if (GUILayout.Button("ERROR = " + errorMessage))
        {
            m_lastError = null;
        }
    }

    /// <summary>
    /// Loads MenuError at most once. A given error is put at the front of the queue; when Update
    /// calls this without one, the queue is left as it is.
    /// </summary>
    public void HandleFatalError(OccuredError error = null)
    {
        if (m_fatalErrorHandled)
        {
            return;
        }

        if(error != null)
        {
            m_errors.AddFirst(error);
        }

        Galvomex.LoadSceneHelper.Load("MenuError");
        m_fatalErrorHandled = true;
    }

    void OnRequestError(string request, int error)
    {
        // Request errors judged non-critical are dropped here and never queued.
        if (m_errorExceptions.IsCriticalError(request, error))
        {
            ThrowError(request, error, false);
        }
    }

    void OnNetworkError(string request)
    {
        // Network errors carry no server code, so they are queued with CLIENT_ERROR and flagged as
        // network errors.
        ThrowError(request, (int)ErrorCode.CLIENT_ERROR, true);
    }

    public void ThrowError(string request, int error, bool networkError)
    {
        m_errors.AddLast(new OccuredError(request, error, networkError));
    }

    public void ThrowCriticalError(string request, int error, bool networkError)
    {
        // Soft handling is turned off before queuing, so the next Update sends every queued error
        // down the fatal path, not just this one.
        HandleSoft = false;
        ThrowError(request, error, networkError);
    }

    #region Notify low Currency

    public void NotifyInsufficientSoftCurrency()
    {
        if (OnInsufficientSoftCurrency != null)
        {
            OnInsufficientSoftCurrency();
        }
    }

    public void NotifyInsufficientHardCurrency()
    {
        if (OnInsufficientHardCurrency != null)
        {
            OnInsufficientHardCurrency();
        }
    }

    /// <summary>
    /// A null trade counts as a hard-currency shortfall; only a trade whose Currency differs from
    /// "HardCurrency" takes the soft-currency path.
    /// </summary>
    public void NotifyUnaffordableTrade(ResponseTrade trade)
    {
        if (trade == null || trade.Currency == "HardCurrency")
        {
            NotifyInsufficientHardCurrency();
        }
        else
        {
            NotifyInsufficientSoftCurrency();
        }
    }

    #endregion

    #region Current Error Methods

    void Update()
    {
        if (m_fatalErrorHandled)
        {
            return;
        }

        // While a scene is loading, errors wait and are handled on a later frame.
        if (Galvomex.LoadSceneHelper.Instance.Loading)
        {
            return;
        }

        if (m_errors.Count == 0)
        {
            return;
        }

        if (HandleSoft)
        {
            // Drains the whole queue in one frame; whitelisted errors are dropped silently but
            // still become m_lastError.
            while (m_errors.Count > 0)
            {
                OccuredError error = m_errors.First.Value;
                m_lastError = error;
                m_errors.RemoveFirst();

                if (m_errorWhitelist.IsOnList(error))
                {
                    continue;
                }

                SoftErrorHandlerInstance.PushError(error);
            }
        }
        else
        {
            // The errors stay queued; HandleFatalError only loads the error scene and sets the
            // latch.
            HandleFatalError();
        }
    }
    #endregion

    public void Log(string message)
    {
        Galvomex.Debug.Log("<color=#FF5050FF>[ErrorHandler] </color>" + message);
    }
}
