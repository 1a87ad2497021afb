/// <summary>
/// Runs the current state of the one meta tutorial that is active.
/// </summary>
public class MetaTutorialStateManager
{
	/// <summary>
	/// A step of a tutorial; the base state does nothing and waits.
	/// </summary>
	public class State
	{
		public MetaTutorialBaseHook Basis { get; set; }

		public MetaTutorialStateManager Handler { get; set; }

		public virtual void Apply()
		{
		}

		public virtual void Update()
		{
		}

		/// <summary>
		/// Called only when the tutorial is cancelled in this state.
		/// </summary>
		public virtual void Abort()
		{
		}
	}

	private State m_state;

	public MetaTutorialBaseHook Active { get; private set; }

	/// <summary>
	/// True while a tutorial runs: it has a state and its key is not solved yet.
	/// </summary>
	public bool Busy
	{
		get { return m_state != null && Active != null && !Active.IsSolved; }
	}

	/// <summary>
	/// A null state ends the tutorial.
	/// </summary>
	public void SetState(State state, MetaTutorialBaseHook hook)
	{
		m_state = state;
		Active = state != null ? hook : null;
		if (state == null)
			return;
		state.Basis = hook;
		state.Handler = this;
		state.Apply();
	}

	public void Finished(MetaTutorialBaseHook hook)
	{
		if (Active == hook)
			SetState(null, hook);
	}

	public void Update()
	{
		if (m_state != null)
			m_state.Update();
	}

	public void Abort()
	{
		State state = m_state;
		MetaTutorialBaseHook hook = Active;
		SetState(null, null);
		if (state != null)
			state.Abort();
		if (hook is MetaTutorialBaseHook.ISituational)
			((MetaTutorialBaseHook.ISituational)hook).OnReplace();
	}
}
