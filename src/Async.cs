using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour, on one object that lives across scene
/// loads.
/// </summary>
public class Async : MonoBehaviour
{
	private static Async m_instance;

	public static Async Instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject go = new GameObject("Async");
				DontDestroyOnLoad(go);
				m_instance = go.AddComponent<Async>();
			}
			return m_instance;
		}
	}

	private void OnDestroy()
	{
		if (m_instance == this)
			m_instance = null;
	}

	/// <summary>
	/// Runs the coroutine, then done (if any). No indicator art exists here, so showIndicator only
	/// names the wish.
	/// </summary>
	public static Coroutine Execute(Func<IEnumerator> routine, Action done, bool showIndicator)
	{
		return Instance.StartCoroutine(Instance.run(routine(), done));
	}

	public static Coroutine Execute<T>(Func<T, IEnumerator> routine, T arg)
	{
		return Instance.StartCoroutine(routine(arg));
	}

	/// <summary>
	/// Downloads the url and hands over whether it worked and the finished WWW.
	/// </summary>
	public static Coroutine Get(string url, Action<bool, WWW> done, bool showIndicator = false)
	{
		return Instance.StartCoroutine(Instance.get(url, done));
	}

	/// <summary>
	/// Waits for the instruction, then runs the action unless the condition (if given) says no.
	/// </summary>
	public Coroutine WaitAndDo(YieldInstruction wait, Func<bool> condition, Action action)
	{
		return StartCoroutine(waitAndDo(wait, condition, action));
	}

	private IEnumerator run(IEnumerator routine, Action done)
	{
		yield return StartCoroutine(routine);
		if (done != null)
			done();
	}

	private IEnumerator get(string url, Action<bool, WWW> done)
	{
		WWW www = new WWW(url);
		yield return www;
		if (done != null)
			done(string.IsNullOrEmpty(www.error), www);
	}

	private IEnumerator waitAndDo(YieldInstruction wait, Func<bool> condition, Action action)
	{
		yield return wait;
		if (condition == null || condition())
			action();
	}
}
