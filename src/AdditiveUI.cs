using System;
using System.Collections.Generic;

using Galvomex;

using UnityEngine;

/// <summary>
/// Base for UI scenes that are loaded additively and registered by scene name. Managed panels form
/// a stack, and opening a fullscreen panel closes the one on top of it.
/// </summary>
public abstract class AdditiveUI : MonoBehaviour
{
	[SerializeField]
	[Tooltip("Put the root panel in. This will be moved to the MainUI root after loading and enabled / disabled.")]
	private UIPanel m_rootPanel;

	[SerializeField]
	[Tooltip("The UICamera.")]
	private UICamera m_camera;

	[Tooltip("Set to true when the panel shall be managed.")]
	[SerializeField]
	private bool m_bReturningPanel;

	[SerializeField]
	[Tooltip("Set to true when it is an overlay panel like a popup.")]
	private bool m_bIsOverlay;

	[SerializeField]
	[Tooltip("[Optional] Plays forward on open and reverse on close.")]
	private UITweener m_tweenOpenClose;

	private bool m_bOpen;

	#region Abstract functions

	public abstract string GetInstanceScene();

	#endregion

	#region Static variables

	/// <summary>
	/// Keyed by GetInstanceScene(), with one instance per scene. The first instance to register
	/// wins, and later duplicates are ignored.
	/// </summary>
	protected static Dictionary<string, AdditiveUI> m_dictInstances = new Dictionary<string, AdditiveUI>();
	/// <summary>
	/// Stack of returning panels, with the top at the end. When a returning panel is opened again,
	/// it moves to the end rather than being duplicated.
	/// </summary>
	protected static List<AdditiveUI> m_liManagedPanels = new List<AdditiveUI>();

	private static List<string> m_liPendingScenes = new List<string>();

	#endregion

	#region Public getters

	public bool IsOpen { get { return m_bOpen; } }

	public bool IsReturningPanel { get { return m_bReturningPanel; } }

	public bool IsOverlay { get { return m_bIsOverlay; } }

	#endregion

	#region Operation
	
	private void Awake()
	{
		// Opened() runs the same registration again, so an instance is registered even if its
		// Awake ran while the dictionary was being cleared.
		if (!m_dictInstances.ContainsKey(GetInstanceScene()))
			m_dictInstances.Add(GetInstanceScene(), this);
	}

	private void RefreshUI()
	{
		UIWidget[] allWidgets = gameObject.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget widget in allWidgets)
		{
			widget.SetDirty();
			widget.CheckLayer();
			// The next frame is passed, presumably so NGUI treats the geometry and transform as
			// stale and rebuilds them now rather than skipping them.
			widget.UpdateGeometry(Time.frameCount + 1);
			widget.UpdateAnchors();
			widget.UpdateTransform(Time.frameCount + 1);
		}

		UIPanel[] allPanels = gameObject.GetComponentsInChildren<UIPanel>();
		foreach (UIPanel panel in allPanels)
		{
			panel.RebuildAllDrawCalls();
			panel.Refresh();
		}
	}

    private void OnDestroy()
    {
		// Any destroyed instance clears all shared registries, including the ones for other
		// scenes, so every panel has to register itself again.
		m_liPendingScenes.Clear();
		m_dictInstances.Clear();
		m_liManagedPanels.Clear();
    }

    public static bool IsUIOpen(string scene)
	{
		return m_dictInstances.ContainsKey(scene) ? m_dictInstances[scene].IsOpen : false;
	}

	public static AdditiveUI GetUIInstance(string scene)
	{
		return m_dictInstances.ContainsKey(scene) ? m_dictInstances[scene] : null;
	}

	public static List<AdditiveUI> GetAllOpenUIs()
	{
		List<AdditiveUI> allOpenUis = new List<AdditiveUI>();
		foreach(AdditiveUI ui in m_dictInstances.Values)
		{
			if (ui.IsOpen)
				allOpenUis.Add(ui);
		}

		return allOpenUis;
	}

	/// <summary>
	/// While a scene load is in progress, the open is deferred until the load is completely done.
	/// The handler is added once for each call.
	/// </summary>
	public static void Open(string sceneName)
	{
		//Workaround. sometimes happens that two UIs are opened and stuck in all kind of weird behaviors. Let's try this:
		if (LoadSceneHelper.Instance.CurrentState != LoadSceneHelper.State.Idle)
		{
			//Wait for the current scene to be loaded and then continue.
			LoadSceneHelper.Instance.CompletlyDone += delegate { DoOpen(sceneName); };
		}
		else
		{
			DoOpen(sceneName);
		}
	}

	private static void DoOpen(string sceneName)
	{
		// A scene that is already pending is not loaded a second time. The first load's callback
		// opens it.
		if (!m_dictInstances.ContainsKey(sceneName))
		{
			//If the instance is not yet loaded...
			if (m_liPendingScenes.Contains(sceneName))
			{
				//...and this scene is currently loaded so return;
				return;
			}

			//...set it as pending scene and load it...
			m_liPendingScenes.Add(sceneName);
			LoadSceneHelper.Instance.SceneLoaded += OnSceneLoaded;
			LoadSceneHelper.Load(sceneName, true, true);
		}
		else
		{
			//...if its already loaded, enable it.
			OnSceneLoaded(sceneName);
		}
	}

	private static void OnSceneLoaded(string obj)
	{
		// Scene-loaded events for unrelated scenes are ignored, and the handler stays subscribed
		// until a matching scene arrives.
		if (m_liPendingScenes.Contains(obj) || m_dictInstances.ContainsKey(obj))
		{
			//...stop listening for loaded scenes...
			LoadSceneHelper.Instance.SceneLoaded -= OnSceneLoaded;

			//..remove it from the pending list if it was.
			m_liPendingScenes.Remove(obj);

			//Give the scene a few frames to register its instance.
			Async.Execute<string>(WaitForInstance, obj);
		}
	}

	private static System.Collections.IEnumerator WaitForInstance(string obj)
	{
		// The wait gives up silently after about 25 frames, and in that case the UI is never
		// enabled.
		int maxWaitFrames = 25;
		while (!m_dictInstances.ContainsKey(obj))
		{
			maxWaitFrames--;
			if (maxWaitFrames < 0)
				yield break;
			yield return null;
		}

		EnableUI(obj);
	}

	private static void EnableUI(string obj)
	{
		AdditiveUI instance = m_dictInstances[obj];

		// Stopping the coroutines cancels a close tween that is still running, so it cannot hide
		// the panel after it has reopened.
		instance.StopAllCoroutines();
		if (instance.m_camera != null)
			instance.m_camera.gameObject.SetActive(false);

		instance.PreOpen();
		
		//Check if we need to close the currently open main panel
		
		if (m_liManagedPanels.Count > 0 && !instance.IsOverlay)
		{
			AdditiveUI previousInstance = m_liManagedPanels[m_liManagedPanels.Count - 1];
			if (previousInstance.IsOpen && previousInstance != instance)
				Close(previousInstance, true);
		}

		if (instance.m_bReturningPanel)
		{
			//Check if this instance already has been an instance in the returning instance list...
			if (m_liManagedPanels.Contains(instance))
			{
				//... and move it to the end.
				m_liManagedPanels.Remove(instance);
				m_liManagedPanels.Add(instance);
			}
			else
				m_liManagedPanels.Add(instance);
		}

		//Now display the ui
		instance.m_bOpen = true;

		instance.m_rootPanel.cachedGameObject.SetActive(true);
		MainUI.Add(instance.m_rootPanel);

		instance.StartCoroutine(instance.Opened());

		// Every registered UI is refreshed, not only this one, because adding a root panel can
		// change the layout of the others.
		foreach(AdditiveUI ui in m_dictInstances.Values)
		{
			ui.RefreshUI();
		}
	}

	protected virtual void PreOpen()
	{

	}

	protected virtual System.Collections.IEnumerator Opened()
	{
		if (!m_dictInstances.ContainsKey(GetInstanceScene()))
			m_dictInstances.Add(GetInstanceScene(), this);

		if (m_tweenOpenClose != null)
		{
			SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/General/UI_Dialog_Open", false);
			m_tweenOpenClose.enabled = true;
			m_tweenOpenClose.PlayForward();
			yield return new WaitForSeconds(m_tweenOpenClose.duration + m_tweenOpenClose.delay);
		}
		else
			yield return null;
	}

	/// <summary>
	/// The state changes only after the PreClose coroutine has finished. Passing layInBackground
	/// true hides the panel but keeps its place on the stack and does not reopen the previous
	/// panel.
	/// </summary>
	public static void Close(AdditiveUI instance, bool layInBackground = false)
	{
		instance.StopAllCoroutines();
		Async.Execute(instance.PreClose, () =>
		{
			instance.m_bOpen = false;

			//If this is a normal fullscreen panel, check if one has been opened up
			if (!instance.IsOverlay && !layInBackground)
			{
				if (m_liManagedPanels.Count > 0)
				{
					// This reads the top of the stack, which is assumed to be the instance being
					// closed.
					AdditiveUI previousInstance = m_liManagedPanels[m_liManagedPanels.Count - 1];

					//In this case the instance has been the last one. Remove it from the managed list.
					if (instance.IsReturningPanel)
						m_liManagedPanels.Remove(previousInstance);

					//Open up the last one in the list...
					if (m_liManagedPanels.Count > 0)
					{
						previousInstance = m_liManagedPanels[m_liManagedPanels.Count - 1];
						// The panel below is reopened through Open, so it goes through the normal
						// deferral and refresh path.
						Open(previousInstance.GetInstanceScene());
					}
				}
			}

			//Hide the UI
			if (instance.m_rootPanel != null && instance.m_rootPanel.cachedGameObject != null)
				instance.m_rootPanel.cachedGameObject.SetActive(false);

			instance.PostClose();
		}, false);
	}

	/// <summary>
	/// Unknown scene names are ignored. rememberMe is forwarded as layInBackground.
	/// </summary>
	public static void Close(string sceneName, bool rememberMe = false)
	{
		if (m_dictInstances.ContainsKey(sceneName))
			Close(m_dictInstances[sceneName], rememberMe);
	}

	protected virtual System.Collections.IEnumerator PreClose()
	{
		if (m_tweenOpenClose != null)
		{
			SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/General/UI_Dialog_Close", false);
			m_tweenOpenClose.enabled = true;
			m_tweenOpenClose.PlayReverse();
			yield return new WaitForSeconds(m_tweenOpenClose.duration + m_tweenOpenClose.delay);
		}
		else
			yield return null;
	}

	protected virtual void PostClose()
	{
		//Not implemented in base class
	}

	public virtual void CloseThis()
	{
		Close(this, false);
	}
	#endregion
}
