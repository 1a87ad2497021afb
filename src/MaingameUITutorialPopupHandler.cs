/*
 * Shows tutorial popups one at a time. Show opens a popup immediately or queues it, Close raises
 * OnClose and runs the caller's callback, and Update opens the next queued entry on a later frame
 * once nothing is open. The handlers attached in Awake lock input when a popup is shown and unlock
 * it on close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class MaingameUITutorialPopupHandler : MonoBehaviour
{
	public static ScriptExistenceHandler<MaingameUITutorialPopupHandler> Instance = new ScriptExistenceHandler<MaingameUITutorialPopupHandler>();

	public event Action<string> OnShowRequest;
	public event Action<string> OnClose;

	LinkedList<PopupEntry> m_queuedPopups = new LinkedList<PopupEntry>();
	PopupEntry m_currentlyOpen;

	class PopupEntry
	{
		public string ID { get; set; }
		public Action Callback { get; set; }
	}

	void Awake()
	{
		Instance.Notify(this);

		OnShowRequest += delegate(string id) {
			CoreGameplay.Instance.Input.LockInput = true;
		};

		OnClose += delegate(string id) {
			CoreGameplay.Instance.Input.LockInput = false;
		};
	}

	public void Show(string id, Action closed)
	{
		var newEntry = new PopupEntry();
		newEntry.Callback = closed;
		newEntry.ID = id;

		// With a popup already open, the request goes to the end of the queue and is replayed in
		// FIFO order by Update.
		if (m_currentlyOpen != null) {
			m_queuedPopups.AddLast(newEntry);
			return;
		}

		m_currentlyOpen = newEntry;

		if (OnShowRequest != null)
		{
			OnShowRequest(id);
		}
	}

	public void OnDestroy()
	{
		Instance.Clear();
	}

	public void Close()
	{
		if (m_currentlyOpen == null) {
			Debug.LogError("There is no popup open to close!");
			return;
		}

		if (OnClose != null)
		{
			OnClose(m_currentlyOpen.ID);
		}

		// The callback runs before the slot is cleared, so a Show called from inside it is queued
		// rather than opened.
		m_currentlyOpen.Callback();
		m_currentlyOpen = null;
	}

	void Update()
	{
		if (m_currentlyOpen != null)
			return;
		
		if (m_queuedPopups.Count > 0)
		{
			var popup = m_queuedPopups.First.Value;
			
			m_queuedPopups.RemoveFirst();
			
			Show(popup.ID, popup.Callback);
		}
	}
}
