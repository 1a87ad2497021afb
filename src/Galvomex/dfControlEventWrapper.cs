using System;
using UnityEngine;

namespace Galvomex
{
	/// <summary>
	/// Forwards the events of the dfGUI control on the same object as ButtonEvent.
	/// </summary>
	public class dfControlEventWrapper : MonoBehaviour
	{
		public event Action<EDFControlEvent> ButtonEvent;

		private dfControl m_control;

		private void Awake()
		{
			m_control = GetComponent<dfControl>();
			if (m_control != null)
			{
				m_control.Click += onClick;
			}
		}

		private void OnDestroy()
		{
			if (m_control != null)
			{
				m_control.Click -= onClick;
			}
		}

		private void onClick(dfControl control, dfMouseEventArgs mouseEvent)
		{
			if (ButtonEvent != null)
			{
				ButtonEvent(EDFControlEvent.Click);
			}
		}
	}
}
