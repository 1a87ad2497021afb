/*
 * While ActiveDebug is set, draws on-screen debug buttons. One pushes a fake level-up message into
 * the inbox, and the other empties the active session token.
 */
using System;
using UnityEngine;

public class CheatHandler : MonoBehaviour
{
	public static bool ActiveDebug = false;
	private int m_levelThrow;

	void OnGUI()
	{
		if ( ActiveDebug == true && GUILayout.Button( "Throw Level", GUILayout.Height(100) ) == true )
		{
			#region ThrowLevel Stuff
			ResponseMessage response = new ResponseMessage();
			// The message text is the counter before the increment, so presses yield "0" through
			// "9" and then wrap: 9 is shown, becomes 10, and the modulo below sets it back to 0.
			response.Message = (m_levelThrow++) + String.Empty;
			response.Attachments = new ResponseMessage.ResponseAttachment[1];
			ResponseMessage.ResponseAttachment at1 = new ResponseMessage.ResponseAttachment();
			at1.Amount = 921;
			at1.ItemId = "HardCurrency";
			response.Attachments[0] = at1;
			LevelUpMessage message = new LevelUpMessage(response);
			MessageInbox.Instance.PushMessage(message);
			m_levelThrow %= 10;
			#endregion
		}

		if (ActiveDebug == true && GUILayout.Button("Kill Session", GUILayout.Height(100)))
		{
			#region Kill Session Layout

			// Empties the token of the active session.
			Priberen.MobileFramework.PMF.Instance.ActiveSession.Token = string.Empty;

			#endregion
		}
	}
}
