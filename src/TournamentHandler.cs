/*
 * Tracks the current tournament's time window and reward table, both supplied through SetUp, which
 * also raises OnTimeChange. Time left is measured against the server-adjusted clock in DataSync. A
 * messaging filter claims messages in the "tournament" category and stores them in the inbox as
 * result messages, which PendingResults reads back.
 */
using System;
using System.Collections.Generic;
using Priberen.MobileFramework;

public class TournamentHandler
{

    private const int RequestAfterEndTime = -30;

    public event Action<TournamentHandler> OnTimeChange;

    const string CategoryFilter = "tournament";

    PMFResponseTimeRange m_timeRange;

    TournamentRewardsResponse rewards;

    TournamentHandler(MessagingHandler messagingHandler)
    {
        messagingHandler.RegisterFilter(filter);
    }


    public List<TournamentResultMessage> PendingResults
    {
        get { return MessageInbox.Instance.GetMessages<TournamentResultMessage>(); }
    }


    public static TournamentHandler Create(MessagingHandler messagingHandler)
    {
        return new TournamentHandler(messagingHandler);
    }


    bool filter(ResponseMessage message)
    {
        // Claimed messages go into the inbox, so they show up in PendingResults.
        if (!message.Category.Equals(CategoryFilter)) return false;
        MessageInbox.Instance.PushMessage(new TournamentResultMessage(message));
        return true;
    }


    public int GetTimeLeftInTournament()
    {
        if (m_timeRange == null) return 0;
        // With no time range set, it returns 0.
        return ClientHandler.Instance.DataSync.GetSecondsLeft( m_timeRange.EndTime);
    }


    public float GetTimeProgress()
    {
        if (m_timeRange == null) return 0f;
        // A window from 1000 to 4600 with 900 seconds left gives 1 - 900/3600 = 0.75; after the
        // end the time left is negative and progress goes above 1.
        return 1f - ((float)GetTimeLeftInTournament() / (m_timeRange.EndTime - m_timeRange.StartTime));
    }
    public void SetUp(PMFResponseTimeRange timeRange, TournamentRewardsResponse rewards)
    {
        HandleSuccessfulNewTimeResponse(timeRange);
        this.rewards = rewards;
    }

    void HandleSuccessfulNewTimeResponse(PMFResponseTimeRange response)
    {
        m_timeRange = response;
        if (OnTimeChange != null) OnTimeChange(this);
    }

    public TournamentReward GetRewardForPosition(int pos)
    {
        if (rewards == null)
            return new TournamentReward();
        return rewards.GetRewardForPosition(pos);
    }
}


public class TournamentResultMessage : ClientMessage
{
    TournamentResultStruct m_result;

    public TournamentResultMessage(ResponseMessage message) : base(message)
    {
        // The message body is parsed as JSON once, here; Rank, Points and Participants read the
        // parsed values.
        m_result = Newtonsoft.Json.JsonConvert.DeserializeObject<TournamentResultStruct>(message.Message);
    }


    public int Rank
    {
        get { return m_result.Rank; }
    }


    public int Points
    {
        get { return m_result.Points; }
    }


    public int Participants
    {
        get { return m_result.Participants; }
    }
}


public class TournamentResultStruct
{
    public int Rank;
    public int Points;
    public int Participants;
}
