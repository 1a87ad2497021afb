/*
 * Fills one tournament row from a friend entry: the ranking, the formatted score, and a score
 * colour chosen by whether the entry is the player. The avatar texture is set in the GetAvatar
 * callback.
 */
using UnityEngine;

public class UIDebriefTournamentItem : MonoBehaviour {

    [SerializeField]
    UILabel m_labelRanking;
    [SerializeField]
    UITexture m_textureAvatar;
    [SerializeField]
    UILabel m_labelScore;

    [SerializeField]
    Color m_colorSelf;
    [SerializeField]
    Color m_colorFriend;



    public void Set(ClientFriend friend){
        friend.GetAvatar((tx) =>
        {
            m_textureAvatar.mainTexture = tx;
        });
        m_labelRanking.text = friend.TournamentRanking.ToString();
        m_labelScore.text = LocText.Instance.GetFormattedNumber(friend.TournamentScore);
        m_labelScore.color = friend.Self ? m_colorSelf : m_colorFriend; 
    }
}
