using UnityEngine;

/// <summary>
/// Put on a UI element that tutorials point at: when it is enabled, TutorialUIHandler learns of it
/// (NotifyUIElement) and, if set, of its UI event (NotifyUIEvent), e.g. the sidekick shop opening.
/// </summary>
public class TutorialUIElementNotifier : MonoBehaviour
{
	public TutorialUIHandler.UIElement Element;

	public bool SendsEvent;

	public TutorialUIHandler.UIEvent Event;

	private void OnEnable()
	{
		TutorialUIHandler.Instance.Get(script =>
		{
			script.NotifyUIElement(Element, gameObject);
			if (SendsEvent)
				script.NotifyUIEvent(Event);
		});
	}
}
