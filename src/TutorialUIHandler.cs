/*
 * Runs the tutorial overlay. It shows tooltip prefabs one at a time, blocks input while letting
 * chosen objects through, keeps a registry of UI objects by key, relays UI events, and places a
 * tutorial pointer. Callers reach it through the static Instance. The first Get loads the
 * "MenuTutorial" scene additively, and Start registers this object so that waiting callbacks run.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialUIHandler : MonoBehaviour
{
    #region Main stuff

    /// <summary>
    /// The scene load runs only on the first Get after creation or after each Clear.
    /// </summary>
    public static ScriptExistenceHandler<TutorialUIHandler> Instance = new ScriptExistenceHandler<TutorialUIHandler>(() =>
    {
        Application.LoadLevelAdditive("MenuTutorial");
    });

    #endregion

    void Start()
    {
        m_tooltipQueue = new QueuedOpenHandler(this);
        


        // The blocker turns on at the first lock and off at the last unlock. At that last unlock,
        // every element let through by LockInput is returned to its old parent and layer, and the
        // list is emptied.
        m_inputLock = new LockHandler(() =>
        {
            InputBlocker.SetActive(true);
            
        }, () =>
        {
            InputBlocker.SetActive(false);

            foreach (var l in m_lockedElements)
            {
                l.Unlock();
            }
            m_lockedElements.Clear();
        });

        m_tooltipAnimation = TutorialTooltip.animation;

        // Notify comes last, so waiting callbacks already find the queue, the lock and the tooltip
        // animation set up.
        Instance.Notify(this);
    }

    void OnDestroy()
    {
        // Clearing lets a later instance register without the duplicate-script error and makes the
        // next Get load the scene again.
        Instance.Clear();
    }

    #region Helper stuff

    private QueuedOpenHandler m_tooltipQueue;
    private Animation m_tooltipAnimation;

    public GameObject TutorialTooltip;
    [SerializeField] private GameObject InputBlocker;

    private LockHandler m_inputLock;

    private class TooltipElement : QueuedOpenHandler.IElement
    {
        private TutorialUIHandler m_handler;

        private GameObject m_prefab;

        private GameObject m_gameobject;

        public TooltipElement(TutorialUIHandler handler, GameObject prefab)
        {
            m_handler = handler;
            m_prefab = prefab;
        }

        /// <summary>
        /// The copy is parented under TutorialTooltip and placed at its origin. The tooltip's
        /// parent takes the prefab's local position, so the prefab's own position decides where the
        /// tooltip appears.
        /// </summary>
        public void OnShow()
        {
            m_gameobject = Object.Instantiate(m_prefab) as GameObject;



            m_gameobject.transform.parent = m_handler.TutorialTooltip.transform;

           
            m_handler.TutorialTooltip.transform.parent.localPosition = m_prefab.transform.localPosition;
            m_handler.TutorialTooltip.transform.parent.localRotation = new Quaternion(0,0,0,0);            
            m_handler.TutorialTooltip.transform.parent.localScale = new Vector3(1,1,1);

            m_gameobject.transform.localPosition = new Vector3(0,0,0);
            m_gameobject.transform.localScale = new Vector3(1,1,1);
          
            m_gameobject.transform.localRotation = new Quaternion(0,0,0,0);

            m_handler.m_tooltipAnimation.Play("TooltipAnimationFadeIn");     
        }

        public void OnClose()
        {
            Object.Destroy(m_gameobject);
        }

        /// <summary>
        /// The fade-out plays here while the queue waits its delay; OnClose then destroys the copy.
        /// </summary>
        public void BeforeClose()
        {
            m_handler.m_tooltipAnimation.Play("TooltipAnimationFadeOut");
        }
    }

    #endregion

    #region Event stuff

    public event System.Action<TutorialUIHandler.UIEvent> OnUIEvent;
    private List<LockGUIElement> m_lockedElements = new List<LockGUIElement>();

    public bool InputLocked
    {
        get { return m_inputLock.Lock; }
    }

    public void Show(GameObject tooltipPrefab)
    {
        if (tooltipPrefab == null)
        {
            Debug.LogError("try to show null-prefab");
            return;
        }

        

        m_tooltipQueue.Show(new TooltipElement(this, tooltipPrefab));
    }

    /// <summary>
    /// The wait before the copy is destroyed equals the fade-out clip's length, so the next queued
    /// tooltip opens only after the fade.
    /// </summary>
    public void UnShow()
    {
        var clip = m_tooltipAnimation.GetClip("TooltipAnimationFadeOut");
        m_tooltipQueue.Close(clip.length);
    }

    /// <summary>
    /// Each object in doNotLock is reparented under the input blocker and given this object's layer
    /// until the last unlock. Locks nest: every LockInput needs a matching UnlockInput before input
    /// is freed.
    /// </summary>
    public void LockInput(params GameObject[] doNotLock)
    {
        m_inputLock.Lock = true;

        if (doNotLock.Length > 0)
        {
            foreach (var o in doNotLock)
            {
                m_lockedElements.Add(new LockGUIElement(o,this));
            }
        }
    }

    public void UnlockInput()
    {
        m_inputLock.Lock = false;
    }

    private sealed class LockGUIElement
    {
        public LockGUIElement(GameObject element, TutorialUIHandler handler)
        {
            // Legacy Animation components on the element are disabled before it is moved.
            foreach (var a in element.GetComponents<Animation>())
            {
                if (a != null)
                {
                    a.enabled = false;
                }
            }

            // The element is deactivated while its parent and layers change and reactivated
            // afterwards; Unlock repeats this in reverse.
            element.SetActive(false);

            Element = element;
            OldLayer = element.layer;
            OldParent = element.transform.parent;
            element.transform.parent = handler.InputBlocker.transform;
            element.layer = handler.gameObject.layer;
            ChangeLayersRecursively(element.transform, handler.gameObject.layer);
            element.SetActive(true);
        }

        public GameObject Element
        {
            get; private set; 
        }

        private int OldLayer
        {
            get; set; 
        }

        private Transform OldParent
        {
            get; set; 
        }
        

        void ChangeLayersRecursively(Transform trans, int layer)
        {
            // Only descendants change here; the callers set the element's own layer separately.
            foreach (Transform child in trans)
            {
                child.gameObject.layer = layer;
                ChangeLayersRecursively(child, layer);
            }
        }
        
        public void Unlock()
        {
            Element.SetActive(false);
            Element.layer = OldLayer;
            ChangeLayersRecursively(Element.transform, OldLayer);
            Element.transform.parent = OldParent;

            Element.SetActive(true);
        }
    }

    public enum UIElement
    {
        ShopPanel = 0,
        LevelStartButton = 1,
        SidekickShopButton = 4,
        SidekickBuyButton = 5,
        SidekickSelectArea = 6,
        FriendsButton = 7,
        FriendsPanel = 8,
        GotoLevelButton = 9,
        FriendSidekickCall = 10,
        EnergyBar = 11,
        WorldMapDebriefButton = 12,
        ChallengeInfoButton = 13,
        SidekickEquiptPopup = 14,
        PopupConfirmButton = 15,
        Shop = 16,
        ItemButton = 17,
    }

    public enum UIEvent
    {
        SidekickShopOpen = 1,
    }

    private Dictionary<UIElement, GameObject> m_uiElements = new Dictionary<UIElement, GameObject>();

    public event System.Action<UIElement, GameObject> OnNewUIElementNotifies;

    public void NotifyUIElement(UIElement key, GameObject o)
    {
        // A key notified again replaces the earlier object, and listeners hear about every
        // notification, new or repeated.
        if (m_uiElements.ContainsKey(key))
        {
            m_uiElements[key] = o;
        }
        else
        {
            m_uiElements.Add(key, o);
        }

        if (OnNewUIElementNotifies != null)
        {
            OnNewUIElementNotifies(key, o);
        }
    }

    public void NotifyDisableUIElement(UIElement key, GameObject o)
    {
        throw new System.NotSupportedException();
    }

    public GameObject GetUIElement(UIElement key, bool force = false)
    {
        // A missing key returns null; force only adds an error log.
        if (!m_uiElements.ContainsKey(key))
        {
            if (force)
            {
                Debug.LogError("The UI-element '" + key + "' isn't set.");
            }
            return null;
        }

        return m_uiElements[key];
    }

    public void NotifyUIEvent(UIEvent evt)
    {
        if (OnUIEvent != null)
        {
            OnUIEvent(evt);
        }
    }
    #endregion

    #region Hand gesture stuff

    public void AddTutorialPointer(TutorialPointer.PointerDirection dir, GameObject parent)
    {
        // A single pointer is kept and reused; later calls set it up again with the new direction
        // and parent. If the resource fails to load, no pointer is shown.
        if (this.pointer == null)
            pointer = GetNewPointerInstance();

        if (pointer != null)
            pointer.SetUp(dir, parent.transform);
    }

    private TutorialPointer pointer;

    private TutorialPointer GetNewPointerInstance()
    {
        var original = Resources.Load("MenuTutorial/Tutorial/Tutorial_Pointer") as GameObject;
        if (original == null)
        {
            return null;
        }

        var newObj = Instantiate(original) as GameObject;
        var pointer = newObj.GetComponent<TutorialPointer>();        

        return pointer;
    }

    public void DismissPointer()
    {
        if (pointer != null)
        {
            Destroy(pointer.gameObject);
            pointer = null;
        }
    }

    #endregion
}
