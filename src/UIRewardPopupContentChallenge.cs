/*
 * Reward panel for a finished challenge. Init sets the localized badge text and plays the
 * challenge-won sound.
 */
using UnityEngine;

public class UIRewardPopupContentChallenge : UIRewardPopupContent
{
    [SerializeField]
    private UILabel m_labelBadge;

    public override void Init(ClientMessage message)
    {
        base.Init(message);
        m_labelBadge.text = LocText.Text("popup/challengedone/badge");

        SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/General/Event_Daily_Challenge_Won");
    }
}
