/// <summary>
/// Builds a LocalizedSharePreparer for each shareable moment. Each factory method pairs a share key
/// with its arguments. The highscore share passes the score and then the level, and the tournament
/// share passes the rank and then the participant count. The sidekick and challenge shares pass no
/// arguments, so their parameters go unused. ChallengeDone stays private and is reachable only
/// through its factory.
/// </summary>
public class ShareClientHandler
{
    public const string LevelHighscore = "NewHighscore";

    public const string Tournament = "Tournament";

    public const string Sidekick = "Sidekick";

    const string ChallengeDone = "ChallengeDone";
    
    public static ISharePreparer LevelHighscoreShare(int highscore, int level)
    {
        return new LocalizedSharePreparer(LevelHighscore, highscore.ToString(), level.ToString());
    }

    public static ISharePreparer TournamentResultShare(TournamentResultMessage resultMessage)
    {
        return new LocalizedSharePreparer(Tournament, resultMessage.Rank.ToString(), 
            resultMessage.Participants.ToString());
    }

    public static ISharePreparer SidekickUnlockedShare(RsSidekickShopInfo.Sidekick newSidekick)
    {
        return new LocalizedSharePreparer(Sidekick);
    }

    public static ISharePreparer ChallengeDoneShare(ChallengeRewardMessage challengeReward)
    {
        return new LocalizedSharePreparer(ChallengeDone);
    }
}
