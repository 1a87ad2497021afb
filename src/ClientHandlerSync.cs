/*
 * Keeps client timers in step with the server. Each frame, once the client is usable, it checks
 * the registered timers every second and fires a refresh for any that have run out, and separately
 * runs a full server sync on a real-time schedule. In online mode that sync goes through one
 * reusable request, whose response updates messages, currency, connections and the clock offset.
 * Otherwise a GameDataSync is created and the schedule advanced at once.
 */
using Priberen.MobileFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClientHandlerSync : IUpdateInjection
{
    /// <summary>
    /// A watched timer: TimeLeftToSync reads its remaining seconds, SyncThis refreshes it, and
    /// TryAgainAt, in CurrentTime seconds, spaces retries WaitTimeAfterCall apart.
    /// </summary>
    private class SyncedObject
    {
        public int TryAgainAt;
        public Func<float> TimeLeftToSync;
        public Action SyncThis;
        public int WaitTimeAfterCall = 30;
    }

    private const float SyncInterval = 1;
    private const float ServerSyncInterval = 60;

    private float m_nextSync;
    /// <summary>
    /// Starting at 10 makes the first server sync fire ten real-time seconds after startup; later
    /// ones follow ServerSyncInterval.
    /// </summary>
    private float m_nextServerSync = 10;
    int m_syncDelay;

    readonly List<SyncedObject> m_syncObjects = new List<SyncedObject>();
    private SyncGameRequest syncRequest;
    public ClientHandlerSync()
    {
        if (OnlineRequestSwitch.UseOnlineRequest)
            syncRequest = new SyncGameRequest(HandleSyncResponse);
    }
    public int CurrentTime
    {
        // m_syncDelay is client minus server time, and 5 more seconds are taken off. A client
        // stamp of 1000 against a server time of 990 gives a delay of 10 and a CurrentTime of 985.
        get { return PMFHelpers.SystemTimeStamp - 5 - m_syncDelay; }
    }


    public void Start()
    {
        init();
    }


    void init()
    {
        m_syncObjects.Add(new SyncedObject
        {
            SyncThis = () => ClientHandler.Instance.Challenge.GetChallenge(false),
            TimeLeftToSync = () => ClientHandler.Instance.Challenge.CurrentChallenge.GetCurrentTimeLeft()
        });
        m_syncObjects.Add(new SyncedObject
        {
            SyncThis = () => Sync(),
            TimeLeftToSync = () => ClientHandler.Instance.Tournament.GetTimeLeftInTournament()
        });
    }


    public void Update()
    {
        if (!ClientHandler.Instance.AvailableToUse) return;

        if (Time.time > m_nextSync) SyncObjects();

        if (Time.realtimeSinceStartup > m_nextServerSync) Sync();
    }

    void SyncObjects()
    {
        foreach (SyncedObject obj in m_syncObjects)
        {
            float timeLeft = obj.TimeLeftToSync();
            // While time remains, TryAgainAt trails the clock, so the refresh fires on the first
            // tick after the timer turns negative; a value of exactly 0 changes nothing.
            if (timeLeft > 0) obj.TryAgainAt = CurrentTime;
            if (timeLeft < 0 && obj.TryAgainAt < CurrentTime)
            {
                if (OnlineRequestSwitch.UseOnlineRequest)
                {
                    obj.SyncThis();
                }
                else
                {
                    Sync();
                }
                                
                // Firing at CurrentTime 986 sets 1016, so if the timer is still negative the next
                // try comes at 1017.
                obj.TryAgainAt = CurrentTime + obj.WaitTimeAfterCall;
            }
        }

        m_nextSync = Time.time + SyncInterval;
    }


    public void Sync()
    {
        if(OnlineRequestSwitch.UseOnlineRequest)
        {
            if(syncRequest.IsAvailable)
                syncRequest.Send();
         
        }
        else
        {
            new GameDataSync();                       
            UpdateNextServerSyncTime();
        }
    }
    private void HandleSyncResponse(bool wasSuccessful, SyncGameResponse data)
    {
        if (wasSuccessful)
        {
            ClientHandler.Instance.UpdateMessages(data.getMessages);
            ClientHandler.Instance.Currency.PushCurrencyData(data.getCurrency);
            UpdateSyncTimes(syncRequest.LastSyncClientTime, data.pmf_sync_time);
            ClientHandler.Instance.UpdateConnections(data.pmf_get_accounts, data.getRelationships, data.accountFriends);
        }
        // Runs on failure too, so a failed request is retried a full interval later.
        UpdateNextServerSyncTime();
    }


    public void UpdateSyncTimes(int clientTime, PMFResponseTimeData timeData)
    {
        if (timeData == null) return;
        m_syncDelay = clientTime - (int)timeData.ServerTime;
    }


    void UpdateNextServerSyncTime()
    {
        m_nextServerSync = Time.realtimeSinceStartup + ServerSyncInterval;
    }


    public void OnDestroy()
    {
    }


    public int GetSecondsLeft(long serverStamp)
    {
        return (int)serverStamp - CurrentTime;
    }
}
