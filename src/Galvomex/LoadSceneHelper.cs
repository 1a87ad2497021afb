using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Galvomex
{
	/// <summary>
	/// Loads scenes by name through the engine, one load at a time, behind a loading screen. The
	/// PreLoadDelegate coroutines run before the scene is loaded and are cleared afterwards.
	/// </summary>
	public class LoadSceneHelper : MonoBehaviour
	{
		/// <summary>
		/// The steps of a load in their order; Idle is the last, so a finished load compares greater
		/// than every loading step.
		/// </summary>
		public enum State
		{
			FadeOut,
			UnloadScenes,
			RunningMiddleware,
			LoadingScene,
			SceneLoaded,
			FadeIn,
			Destroy,
			Idle
		}

		private static LoadSceneHelper m_instance;

		private State m_state = State.Idle;
		private List<string> m_loadedScenes = new List<string>();
		private Queue<IEnumerator> m_queue = new Queue<IEnumerator>();
		private GameObject m_loadingScreen;
		private bool m_cancelled;

		public event Action<State> StateChanged;
		public event Action<string> SceneLoaded;
		/// <summary>
		/// Raised once when the current load is completely done; the handlers are dropped after.
		/// </summary>
		public event Action CompletlyDone;
		public event Func<IEnumerator> PreLoadDelegate;

		public static LoadSceneHelper Instance
		{
			get
			{
				if (m_instance == null)
				{
					GameObject go = new GameObject("LoadSceneHelper");
					DontDestroyOnLoad(go);
					m_instance = go.AddComponent<LoadSceneHelper>();
					if (!string.IsNullOrEmpty(Application.loadedLevelName))
						m_instance.m_loadedScenes.Add(Application.loadedLevelName);
				}
				return m_instance;
			}
		}

		public State CurrentState { get { return m_state; } }

		public bool Loading { get; private set; }

		public List<string> LoadedScenes { get { return m_loadedScenes; } }

		/// <summary>
		/// Tag that the last load passed for the loading screen (HP.LoadingSceneAdditionalData).
		/// </summary>
		public string AdditionalData { get; private set; }

		public static void Load(string sceneName, bool additive = false, bool showLoadingScreen = true, bool fadeOut = true, bool fadeIn = false,
			float fadeOutTime = 0f, float fadeInTime = 0f, Action loaded = null, string additionalData = null)
		{
			LoadSceneHelper helper = Instance;
			helper.m_queue.Enqueue(helper.DoLoad(sceneName, additive, showLoadingScreen, fadeOut ? fadeOutTime : 0f, fadeIn ? fadeInTime : 0f, loaded, additionalData));
			if (!helper.Loading)
				helper.StartCoroutine(helper.RunQueue());
		}

		/// <summary>
		/// A PreLoadDelegate step calls it to stop the load: the scene is not loaded and the player stays where it began.
		/// </summary>
		public void CancelLoad()
		{
			m_cancelled = true;
		}

		private void OnDestroy()
		{
			if (m_instance == this)
				m_instance = null;
		}

		private IEnumerator RunQueue()
		{
			Loading = true;
			while (m_queue.Count > 0)
				yield return StartCoroutine(m_queue.Dequeue());
			Loading = false;
		}

		private void SetState(State state)
		{
			m_state = state;
			if (StateChanged != null)
				StateChanged(state);
		}

		private IEnumerator DoLoad(string sceneName, bool additive, bool showLoadingScreen, float fadeOutTime, float fadeInTime, Action loaded, string additionalData)
		{
			AdditionalData = additionalData;
			SetState(State.FadeOut);
			if (showLoadingScreen && m_loadingScreen == null)
			{
				m_loadingScreen = new GameObject("LoadingScreen");
				DontDestroyOnLoad(m_loadingScreen);
			}
			if (fadeOutTime > 0f)
				yield return new WaitForSeconds(fadeOutTime);

			SetState(State.UnloadScenes);
			List<string> before = new List<string>(m_loadedScenes);
			if (!additive)
				m_loadedScenes.Clear();

			SetState(State.RunningMiddleware);
			// The coroutines hooked for this load run one after another; hooks added while they
			// run belong to the next load.
			if (PreLoadDelegate != null)
			{
				Delegate[] middleware = PreLoadDelegate.GetInvocationList();
				PreLoadDelegate = null;
				m_cancelled = false;
				foreach (Func<IEnumerator> step in middleware)
					yield return StartCoroutine(step());
				// A critical error the middleware raised (a failed login) goes to the error scene instead.
				ClientErrorHandler errors = ClientErrorHandler.Instance;
				if (errors != null && !errors.HandleSoft && errors.CurrentError != null)
				{
					errors.HandleFatalError();
					yield break;
				}
				if (m_cancelled)
				{
					m_loadedScenes = before;
					Done(null);
					yield break;
				}
			}

			SetState(State.LoadingScene);
			if (additive)
				Application.LoadLevelAdditive(sceneName);
			else
				Application.LoadLevel(sceneName);
			do
			{
				yield return null;
			}
			while (Application.isLoadingLevel);

			m_loadedScenes.Add(sceneName);
			SetState(State.SceneLoaded);
			if (SceneLoaded != null)
				SceneLoaded(sceneName);

			SetState(State.FadeIn);
			// One frame for the new objects' Start before the loading screen goes.
			yield return null;
			if (fadeInTime > 0f)
				yield return new WaitForSeconds(fadeInTime);

			SetState(State.Destroy);
			Done(loaded);
		}

		/// <summary>
		/// The loading screen goes and the load's handlers run (also for a cancelled load, so what waited for it opens).
		/// </summary>
		private void Done(Action loaded)
		{
			if (m_loadingScreen != null)
				Destroy(m_loadingScreen);
			m_loadingScreen = null;

			SetState(State.Idle);
			if (loaded != null)
				loaded();
			Action done = CompletlyDone;
			CompletlyDone = null;
			if (done != null)
				done();
		}
	}
}
