/*
 * Forwards Start, Update and OnDestroy to a set of injections; a repeated Add keeps just one
 * entry.
 */
using System.Collections.Generic;

public class UpdateInjectorHandler {
	
	private HashSet<IUpdateInjection> m_injections = new HashSet<IUpdateInjection>();

	private bool m_started = false;

    private bool m_destroyed = false;

    public UpdateInjectorHandler() {
		
	}

	public void Add(IUpdateInjection injection) {
        // After destruction the injection is not stored but still gets Start and OnDestroy.
        if (m_destroyed) {
            injection.Start();
            injection.OnDestroy();
            return;
        }

        m_injections.Add (injection);
		// An injection added after Start is started at once.
		if (m_started) {
            injection.Start ();
        }
	}

	public void Remove(IUpdateInjection injection) {
		if (m_destroyed) {
			return;
		}

		// OnDestroy runs only for an injection that was in the set.
		if (m_injections.Remove (injection)) {
			injection.OnDestroy();
		}
	}

	public void Start() {
		m_started = true;
		foreach (IUpdateInjection injection in m_injections) {
			injection.Start ();
		}
	}

	public void Update() {
		if (m_destroyed) {
			return;
		}

		foreach (IUpdateInjection injection in m_injections) {
			injection.Update ();
		}
	}

    public void OnDestroy() {
        m_destroyed = true;
        foreach (IUpdateInjection injection in m_injections) {
            injection.OnDestroy();
        }
    }

}
