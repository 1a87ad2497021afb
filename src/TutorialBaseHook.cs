/*
 * Base for main-game tutorial hooks, running a small state machine driven by the gameplay update
 * injection. Preparation sets a no-op state, subscribes to grid initialisation and registers the
 * hook with the injector, so each frame calls the current state's Update. When the grid is ready,
 * the hook finds the effect handler, resets the state and calls Init, where subclasses install
 * their first state. OnSolved removes the hook from the injector.
 */
using Galvomex;
using System;
using UnityEngine;

public class TutorialBaseHook : IMaingameTutorialHook, IUpdateInjection
{
	/// <summary>
	/// Base state does nothing per frame; Apply stores the hook so callbacks can later switch state
	/// through Handler.
	/// </summary>
	public class State
	{
		public TutorialBaseHook Handler
		{
			get;
			set;
		}

		public virtual void Apply(TutorialBaseHook handler)
		{
			Handler = handler;
		}

		public virtual void Update(TutorialBaseHook handler)
		{
		}
	}

	public class WaitState : State
	{
		private float m_goon;

		private Action m_callback;

		private bool m_used;

		public WaitState(float duration, Action callback)
		{
			// The deadline is fixed when the state is constructed, not when it is applied.
			m_goon = Time.time + duration;
			m_callback = callback;
		}

		public override void Update(TutorialBaseHook handler)
		{
			base.Update(handler);
			// Fires once, on the first Update where Time.time is past the deadline; for example,
			// created at 10 s with duration 2, it fires once time exceeds 12 s.
			if (!m_used && !(m_goon >= Time.time))
			{
				m_callback();
				m_used = true;
			}
		}
	}

	public class WaitToBeginState : State
	{
		private Action m_callback;

		private bool m_through;

		public WaitToBeginState(Action callback)
		{
			m_callback = callback;
		}

		public override void Update(TutorialBaseHook handler)
		{
			base.Update(handler);
			// Fires once after the item offer is handled, game time isn't frozen, no MenuPopup is
			// open and the load state has passed 5; until then it is checked every frame.
			if (!m_through && ClientHandler.Instance.MainGameClient.ItemOfferHandled && !(CoreGameplay.Instance.CustomTime.Logic.TimeScale == 0f) && !AdditiveUI.IsUIOpen("MenuPopup") && (int)LoadSceneHelper.Instance.CurrentState > 5)
			{
				m_through = true;
				m_callback();
			}
		}
	}

	public class PopUpState : State
	{
		private string m_definition;

		private Action m_callback;

		public PopUpState(string definition, Action callback)
		{
			m_callback = callback;
			m_definition = definition;
		}

		public override void Apply(TutorialBaseHook handler)
		{
			base.Apply(handler);
			// Input stays locked and game time frozen until the popup closes.
			CoreGameplay.Instance.Input.LockInput = true;
			CoreGameplay.Instance.CustomTime.Logic.TimeScale = 0f;
			MaingameUITutorialPopupHandler.Instance.Get(delegate(MaingameUITutorialPopupHandler script)
			{
				script.Show("tutorial_" + m_definition, onClosed);
			});
		}

		private void onClosed()
		{
			// Restores time scale 1 and unlocks input before the callback, so the next state
			// starts with play running.
			CoreGameplay.Instance.CustomTime.Logic.TimeScale = 1f;
			CoreGameplay.Instance.Input.LockInput = false;
			m_callback();
		}
	}

	private State m_state;

	public TutorialGameplayEffectHandler EffectHandler
	{
		get;
		private set;
	}

	public State CurrentState
	{
		get
		{
			return m_state;
		}
		// Apply runs immediately on assignment, so each new state starts its work as soon as it is
		// set.
		set
		{
			m_state = value;
			m_state.Apply(this);
		}
	}

	void IUpdateInjection.Start()
	{
	}

	void IUpdateInjection.Update()
	{
		// Requires a state to be set, which Preparation does before registering with the injector.
		m_state.Update(this);
	}

	void IUpdateInjection.OnDestroy()
	{
	}

	public virtual void Preparation()
	{
		CurrentState = new State();
		CoreGameplay.Instance.Logic.Events.GridInitializedEvent += GridInitializedEvent;
		CoreGameplay.Instance.InjectorHandler.Add(this);
	}

	private void GridInitializedEvent()
	{
		EffectHandler = TutorialGameplayEffectHandler.Find();
		// Resets to a no-op state before Init, so a subclass's Init always starts from a neutral
		// state.
		CurrentState = new State();
		Init();
	}

	public virtual bool IsApplyable()
	{
		// A hook that doesn't override this is never prepared by the handler.
		return false;
	}

	public virtual void Init()
	{
	}

	public void OnSolved()
	{
		CoreGameplay.Instance.InjectorHandler.Remove(this);
	}
}
