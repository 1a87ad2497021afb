/*
 * The static open methods store one request in m_pending and open the scene. PreOpen on the
 * instance takes that request over as m_current and fills the labels, icon, price, cancel button
 * and content objects. A click or the back key clears m_current, closes the popup and then runs
 * the request's callback.
 */
using System;
using UnityEngine;

/// <summary>
/// The general popup (scene "MenuPopup"): title, text, a confirm button and, for a decision, a
/// cancel button. Texts may be localization keys or ready text; unknown keys show as given.
/// </summary>
public class UIPopup : AdditiveUI
{
	public enum PopupType
	{
		None,
		Confirmation,
		Decision,
		Blank,
		YesNo
	}

	private class Request
	{
		public PopupType Type;
		public string Title;
		public string Text;
		public string Button;
		public PopupContent? Content;
		public Action DefaultAction;
		public Action<bool> Dlg;
		public string Icon;
		public string Price;
	}

	[SerializeField]
	private UILabel m_labelTitle;
	[SerializeField]
	private UILabel m_labelText;
	[SerializeField]
	private UILabel m_labelButton;
	[SerializeField]
	private UILabel m_labelPrice;
	[SerializeField]
	private UISprite m_spriteIcon;
	[SerializeField]
	private UIButton m_buttonConfirm;
	[SerializeField]
	private UIButton m_buttonCancel;
	[SerializeField]
	[Tooltip("One object per PopupContent, in its order.")]
	private GameObject[] m_contents;

	/// <summary>
	/// Only one request is held here: a second open before PreOpen runs replaces the first, and the
	/// first request's callbacks then never run.
	/// </summary>
	private static Request m_pending;
	private Request m_current;

	public static void OpenGeneric(PopupType popupType, string titleLocaKey, string textLocaKey, string buttonTextLocaKey, string iconAtlasKey, Action defaultAction = null, Action<bool> dlg = null)
	{
		open(new Request { Type = popupType, Title = titleLocaKey, Text = textLocaKey, Button = buttonTextLocaKey, Icon = iconAtlasKey, DefaultAction = defaultAction, Dlg = dlg });
	}

	public static void Open(PopupType popupType, string title, string text, string button, PopupContent content, Action defaultAction, Action<bool> dlg, string icon = null, string price = null)
	{
		open(new Request { Type = popupType, Title = title, Text = text, Button = button, Content = content, DefaultAction = defaultAction, Dlg = dlg, Icon = icon, Price = price });
	}

	private static void open(Request request)
	{
		m_pending = request;
		AdditiveUI.Open("MenuPopup");
	}

	public override string GetInstanceScene()
	{
		return "MenuPopup";
	}

	private void Start()
	{
		m_buttonConfirm.onClick.Add(new EventDelegate(Confirm_OnClick));
		if (m_buttonCancel != null)
			m_buttonCancel.onClick.Add(new EventDelegate(Cancel_OnClick));
	}

	protected override void PreOpen()
	{
		// Clearing the pending request means a later PreOpen without a new open finds null. It
		// then leaves the previous texts showing, with no callback left to answer.
		m_current = m_pending;
		m_pending = null;
		if (m_current == null)
			return;

		m_labelTitle.text = LocText.Text(m_current.Title);
		m_labelText.text = LocText.Text(m_current.Text);
		m_labelButton.text = LocText.Text(m_current.Button);
		if (m_labelPrice != null)
			m_labelPrice.text = m_current.Price ?? string.Empty;
		if (m_spriteIcon != null)
			m_spriteIcon.spriteName = m_current.Icon ?? string.Empty;
		// Only Decision and YesNo show the cancel button; Confirmation, Blank and None offer the
		// confirm button alone.
		if (m_buttonCancel != null)
			m_buttonCancel.gameObject.SetActive(m_current.Type == PopupType.Decision || m_current.Type == PopupType.YesNo);
		// The content object is chosen by index: a Content value of 2 activates m_contents[2] and
		// hides the rest. OpenGeneric leaves Content unset, so every content object is hidden.
		for (int i = 0; m_contents != null && i < m_contents.Length; i++)
			m_contents[i].SetActive(m_current.Content.HasValue && (int)m_current.Content.Value == i);
	}

	private void Confirm_OnClick()
	{
		answer(true);
	}

	private void Cancel_OnClick()
	{
		answer(false);
	}

	private void answer(bool yes)
	{
		// m_current is cleared before closing, so a repeated click finds null and does not run the
		// callback a second time. The callback runs only after CloseThis.
		Request request = m_current;
		m_current = null;
		CloseThis();
		if (request != null && request.Dlg != null)
			request.Dlg(yes);
	}

	/// <summary>
	/// The back key dismisses the popup: the default action runs if there is one, else the answer
	/// is no.
	/// </summary>
	public void BackButton_Pressed()
	{
		Request request = m_current;
		// When a default action is set, the back key runs it instead of Dlg, so Dlg is not called
		// at all.
		if (request != null && request.DefaultAction != null)
		{
			m_current = null;
			CloseThis();
			request.DefaultAction();
		}
		else
			answer(false);
	}
}
