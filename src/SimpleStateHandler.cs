/// <summary>
/// Holds one current state for a handler. Assigning CurrentState releases the old state, puts an
/// empty State in place of null, gives the new state the handler and the current Info, then applies
/// it. Update forwards to the current state.
/// </summary>
public class SimpleStateHandler<T> {
    private State m_state  = new State();

    public State CurrentState {
        get {
            return m_state;
        }
        set {
            m_state.Released();
            if (value == null) {
                m_state = new State();
            } else {
                m_state = value;
            }

            m_state.Handler = this;
			m_state.Info = Info;

            m_state.Apply();
        }
    }

    public T Info {
        get;
        set;
    }

    public void Update() {
        CurrentState.Update();
    }

    public class State {
        public SimpleStateHandler<T> Handler {
            get;
            set;
        }
		public T Info {
			get;
			set;
		}

        public virtual void Apply() {}
        public virtual void Released() {}
        public virtual void Update() {}
    }
}
