/*
 * Shows elements one at a time. Show opens an element at once if nothing is open, otherwise it
 * queues the element. Close runs a coroutine on the parent MonoBehaviour that calls BeforeClose,
 * waits the delay, calls OnClose, then opens the next queued element if there is one.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class QueuedOpenHandler
{
    private MonoBehaviour m_parent;

    public interface IElement
    {
        void OnShow();

        void OnClose();

        void BeforeClose();
    }

    
    private IElement m_currentlyOpen;

    private LinkedList<IElement> m_elements = new LinkedList<IElement>();

    public QueuedOpenHandler(MonoBehaviour parent)
    {
        m_parent = parent;
    }

    public void Show(IElement element)
    {
        if (m_currentlyOpen == null)
        {
            element.OnShow();
            m_currentlyOpen = element;
        }
        else
        {
            m_elements.AddLast(element);
        }
    }

    public void Close(float delay)
    {
        m_parent.StartCoroutine(closeIn(delay));        
    }

    private IEnumerator closeIn(float delay)
    {
        // With nothing open, Close does nothing and the queue is left as it is.
        if (m_currentlyOpen != null)
        {
            m_currentlyOpen.BeforeClose();
            yield return new WaitForSeconds(delay);
            m_currentlyOpen.OnClose();
            m_currentlyOpen = null;

            if (m_elements.Count > 0)
            {
                m_currentlyOpen = m_elements.First.Value;
                m_currentlyOpen.OnShow();
                m_elements.RemoveFirst();
            }
        }
    }

}
