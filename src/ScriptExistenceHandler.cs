/*
 * Holds one instance that registers itself later, and lets callers use it whenever it arrives. Get
 * runs a callback at once after Notify; before that, it stores the callback until Notify. The
 * first Get also runs the optional someoneCalled action, once per Clear. Clear resets everything
 * so a new instance can register.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScriptExistenceHandler<T>
{
	private bool m_init = false;
	private Action m_someoneCalled;
	private bool m_called = false;
	private T m_script;

	private List <Action<T>> m_waitingForScript = new List<Action<T>>();

	public ScriptExistenceHandler (Action someoneCalled = null)
	{
		m_someoneCalled = someoneCalled;
		m_script = default(T);
	}

	public T Script {
		get {


			if (!m_init) {
				Debug.LogError ("Script not yet set!");
			}
			return m_script;
		}
	}

	public bool Init {
		get {
			return m_init;
		}
	}

	public void Notify (T script)
	{
		if (m_init) {
			// A second Notify logs an error but still replaces the instance and serves new
			// waiters.
			Debug.LogError ("There are multiple scripts of type '" + GetType () + "'!");
		}

		m_script = script;
		m_init = true;

		foreach (var f in m_waitingForScript) {
			f (m_script);
		}
		m_waitingForScript.Clear ();


	}

	public void Clear ()
	{
		m_init = false;
		m_called = false;
		m_waitingForScript.Clear ();
		m_script = default(T);
	}

	public void Get (Action<T> script)
	{
		if (m_someoneCalled != null && !m_called) {
			m_someoneCalled ();
			m_called = true;
		}

		if (m_init) {
			script (m_script);
		} else {
			m_waitingForScript.Add (script);
		}
	}
}
