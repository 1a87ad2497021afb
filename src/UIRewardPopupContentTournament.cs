/*
 * Reward panel for a tournament result. Init fills the rank, the localized participant count and
 * the points, then plays a sound chosen by rank.
 */
using UnityEngine;


public class UIRewardPopupContentTournament : UIRewardPopupContent
{
   
	[SerializeField]
	UILabel m_labelRankingText;

	[SerializeField]
	UILabel m_labelRanking;

	[SerializeField]
	UILabel m_labelRanks;

	[SerializeField]
	UILabel m_labelScore;
	
    private void Start()
    {
       
    }

    public override void Init(ClientMessage message)
    {
        base.Init(message);

        // This cast throws InvalidCastException for any other message type, so this panel must
        // only be mapped to TournamentComplete.
        var tournamentMessage = (TournamentResultMessage)message;
        m_labelRankingText.text = LocText.Text("popup/tournamentcomplete/ranking");
        m_labelRanking.text = tournamentMessage.Rank.ToString();
        m_labelRanks.text = LocText.Text("popup/tournamentcomplete/ranks", tournamentMessage.Participants.ToString());
        m_labelScore.text = tournamentMessage.Points.ToString();

        // Rank 1 plays the won sound; any other rank plays the over sound.
        if (tournamentMessage.Rank == 1)
        {
            SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/General/Event_Tournament_Won");
        }
        else
        {
            SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/General/Event_Tournament_Over");
        }

		m_labelRanking.text = tournamentMessage.Rank.ToString();
    }
}
