/*
 * Base MonoBehaviour for reusable actions. StartExecute runs Execute directly or, when m_bAsync is
 * set, hands ExecuteAsync and Done to Async.Execute. Alongside the per-instance ExecuteAction and
 * DoneAction events, static registries hold callbacks keyed by action type that fire on every
 * execute and done of that type. Subclasses overriding Execute call Done themselves, since the
 * synchronous path here never calls it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Galvomex
{
	public class GalvomexAction : MonoBehaviour, IGalvomexAction
	{
		[Tooltip("Executes on Unity Start().")]
		public bool	m_bExecuteOnStart;
		[Tooltip	("Executes asynchroniously if enabled.")]
		public bool	m_bAsync;
		[Tooltip	("Shows an indicator.")]
		public bool	m_bShowIndicator;

		// Callbacks
		public event Action ExecuteAction;
		public event Action DoneAction;
		/// <summary>
		/// Keyed by the exact runtime type: OnExecute and OnDone look it up through GetType(), so
		/// callbacks registered for a base type do not fire for subclasses.
		/// </summary>
		private static Dictionary<Type, List<Action>> executeCallbacks;
		private static Dictionary<Type, List<Action>> doneCallbacks;
		
		public bool IsAsync
		{
			get{return m_bAsync;}
		}
		
		static GalvomexAction()
		{
			executeCallbacks = new Dictionary<Type, List<Action>>();
			doneCallbacks = new Dictionary<Type, List<Action>>();
		}
		public static void RegisterExecuteCallback<T>(Action callback) where T : GalvomexAction
		{
			Type type = typeof(T);

			if(!executeCallbacks.ContainsKey(type))
				executeCallbacks.Add(type, new List<Action>());

			// A second registration of the same delegate is ignored.
			if(!executeCallbacks[type].Contains(callback))
				executeCallbacks[type].Add(callback);
		}
		public static void RegisterDoneCallback<T>(Action callback) where T : GalvomexAction
		{
			Type type = typeof(T);

			if(!doneCallbacks.ContainsKey(type))
				doneCallbacks.Add(type, new List<Action>());

			if(!doneCallbacks[type].Contains(callback))
				doneCallbacks[type].Add(callback);
		}
		public static void UnregisterExecuteCallback<T>(Action callback) where T : GalvomexAction
		{
			Type type = typeof(T);
			List<Action> callbacks;
			if(executeCallbacks.TryGetValue(type, out callbacks))
				executeCallbacks[type].RemoveAll(a => a == callback);
		}
		public static void UnregisterDoneCallback<T>(Action callback) where T : GalvomexAction
		{
			Type type = typeof(T);
			List<Action> callbacks;
			if(doneCallbacks.TryGetValue(type, out callbacks))
				doneCallbacks[type].RemoveAll(a => a == callback);
		}
		private static void OnExecute(GalvomexAction action)
		{
			Type type = action.GetType();
			List<Action> callbacks;

			if(executeCallbacks.TryGetValue(type, out callbacks))
				foreach(var o in executeCallbacks[type].ToArray())
					if(o != null)
						o();
		}
		private static void OnDone(GalvomexAction action)
		{
			Type type = action.GetType();
			List<Action> callbacks;

			if(doneCallbacks.TryGetValue(type, out callbacks))
			{
				// reverse loop in case a callback unregisters itself
				var i = 0;
				for(i = doneCallbacks[type].Count - 1; i >= 0; i--)
					if(doneCallbacks[type][i] != null)
						doneCallbacks[type][i]();
			}
		}
		private void Awake()
		{
			// Awake runs OnAwake as a coroutine, so an override may yield.
			if(enabled)
				StartCoroutine(OnAwake());
		}
		private void Start()
		{
			if(enabled)
				StartCoroutine(OnStart());
			// Execution begins right after the OnStart coroutine is started, not after it
			// finishes.
			if(enabled && m_bExecuteOnStart)
				StartExecute();
		}
		protected virtual IEnumerator OnAwake()
		{
			yield return null;
		}
		protected virtual IEnumerator OnStart()
		{
			yield return null;
		}
		public void StartExecute()
		{
			// On the async path Done is passed to Async.Execute; on the synchronous path Execute
			// is responsible for calling Done.
			if(m_bAsync)
				Async.Execute(
					ExecuteAsync,
					Done,
					m_bShowIndicator
				);
			else Execute();
		}
		public virtual void Execute()
		{
			OnExecute(this);

			if (ExecuteAction != null)
				ExecuteAction();
		}
		public virtual IEnumerator ExecuteAsync()
		{
			OnExecute(this);

			if(ExecuteAction != null)
				ExecuteAction();

			yield return null;
		}
		public virtual void Done()
		{
			// Instance listeners run before the type-wide callbacks.
			if(DoneAction != null)
				DoneAction();

			OnDone(this);
		}
	}
}
