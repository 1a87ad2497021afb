/*
 * Tracks the player's challenge on the client: it fetches challenge data, reports gameplay metrics
 * as challenge progress, and notifies listeners when new challenge data arrives. A filter
 * registered with the messaging handler moves challenge-completion messages into the inbox. For
 * challenge update messages it drops the current challenge, so the next check asks for a fresh
 * one. Challenge data arrives three ways: a getChallenge request, the finish-game response after
 * SendMetrics (used only when online requests are on), or a response passed in by the caller. Each
 * accepted arrival stores the challenge, clears the pending flag and invokes OnChallengeChanged
 * and the handlers in m_toCallBack. A user-ID change wipes all cached challenge state and forces
 * the next passed-in response to be accepted.
 */
using System.Collections.Generic;
using Priberen.MobileFramework;

using System;

public class ClientChallengeHandler {

        /// <summary>
        /// An update message counts as a challenge update only when its category is this value and
        /// its subject is UpdateSubject.
        /// </summary>
        const string UpdateCategory = "update";
        const string UpdateSubject = "challenge";
        public const string GetChallengeRequest = "getChallenge";
        public const string ChallengeRewardMessageCategory = "challenge_complete";

        /// <summary>
        /// Handlers run once with the next challenge that arrives through a successful fetch or
        /// finish-game response; the list is then emptied.
        /// </summary>
        List<ChallengeHandler> m_toCallBack = new List<ChallengeHandler>();
        /// <summary>
        /// True from sending a request until a challenge arrives or the request fails, so
        /// ShouldGetChallenge does not fire a second request meanwhile.
        /// </summary>
        bool m_challengeUpdatePending = false;
        /// <summary>
        /// ID of the last challenge update message handled, so a second delivery of the same update
        /// is consumed without clearing the challenge again.
        /// </summary>
        string m_lastUpdateMessageId;
        /// <summary>
        /// Last non-null challenge; kept when the current one is cleared for a refresh, so
        /// CurrentChallenge still has something to return.
        /// </summary>
        Challenge m_savedChallenge;
        /// <summary>
        /// Latest value per metric id since the last SendMetrics; a second report for the same id
        /// replaces the first rather than adding to it.
        /// </summary>
        Dictionary<string, int> m_metrics = new Dictionary<string, int>();
        /// <summary>
        /// Null while a refresh is due or in flight; ShouldGetChallenge treats null as "fetch
        /// needed".
        /// </summary>
        Challenge m_currentChallenge;

        public event Action<Challenge> OnChallengeChanged;

        /// <summary>
        /// Instances come only from Create; the handler subscribes here to messaging and user-ID
        /// changes and never unsubscribes.
        /// </summary>
        private ClientChallengeHandler(MessagingHandler messagingHandler) {
                messagingHandler.RegisterFilter(ChallengeMessageFilter);
                PMF.Instance.OnUserIdChange += OnUserIdChange;
        }

        /// <summary>
        /// Assigning null clears only the current challenge and leaves m_savedChallenge as a
        /// fallback; a non-null value updates both fields.
        /// </summary>
        Challenge InternChallengeData {
                get {
                        return m_currentChallenge;
                }
                set {
                        m_currentChallenge = value;
                        if(value != null) {
                                m_savedChallenge = value;
                        }
                }
        }

        /// <summary>
        /// Prefers the current challenge, then the saved one, then Challenge.CreateNull(), so
        /// neither field being null is passed on to callers.
        /// </summary>
        public Challenge CurrentChallenge {
                get {
                        Challenge result = m_currentChallenge == null ? m_savedChallenge : m_currentChallenge;
                        if(result == null) {
                                result = Challenge.CreateNull();
                        }
                        return result;
                }
        }

        public static ClientChallengeHandler Create(MessagingHandler messagingHandler)
        {
                ClientChallengeHandler newLevelUpClient = new ClientChallengeHandler(messagingHandler);
                return newLevelUpClient;
        }

        /// <summary>
        /// After this reset ShouldGetChallenge returns true. forceGetChallenge also lets the next
        /// passed-in response through even if a request becomes pending in the meantime.
        /// </summary>
        void OnUserIdChange() {
                m_savedChallenge = null;
                m_currentChallenge = null;
                m_challengeUpdatePending = false;
                forceGetChallenge = true;
        }

        /// <summary>
        /// Returns true when the message was consumed here and false to leave it to other filters.
        /// Update messages do not clear m_challengeUpdatePending, so an update during an
        /// outstanding request does not trigger a second one.
        /// </summary>
        bool ChallengeMessageFilter(ResponseMessage message)
        {
                if(message.Category.Equals(ChallengeRewardMessageCategory))
                {
                        MessageInbox.Instance.PushMessage(new ChallengeRewardMessage(message));
                        return true;
                }
                else if(message.Category.Equals(UpdateCategory) && message.Subject.Equals(UpdateSubject))
                {
                        // On the first update m_lastUpdateMessageId is null, so Equals is false
                        // and the update is processed.
                        if( message.MessageId.Equals(m_lastUpdateMessageId) ) {
                                return true;
                        }
                        InternChallengeData = null;
                        Galvomex.Debug.Log("<color=orange>Challenge Updated!</color>");
                        m_lastUpdateMessageId = message.MessageId;
                        return true;
                }
                return false;
        }

        /// <summary>
        /// Example: NotifyMetric("a", 3) followed by NotifyMetric("a", 5) leaves 5 stored.
        /// </summary>
        public void NotifyMetric(string id, int value) {
                if(m_metrics.ContainsKey(id)) {
                        m_metrics[id] = value;
                }
                else {
                        m_metrics.Add(id, value);
                }
        }

        /// <summary>
        /// Copies the stored metrics into a request and empties the local store. It marks an update
        /// pending and drops the current challenge, then hands the data to FinishGameRequest. The
        /// result comes back through UpdateChallengeData.
        /// </summary>
        public void SendMetrics() {
                RequestChallengeProgress data = new RequestChallengeProgress();
                data.Metrics = new Dictionary<string, int>();
                foreach(string key in m_metrics.Keys)
                {
                        data.Metrics.Add(key, m_metrics[key]);
                }
                m_metrics.Clear();
                m_challengeUpdatePending = true;
                InternChallengeData = null;
                // Removing first keeps a single subscription across repeated calls.
                FinishGameRequest.Instance.ResponseReceived -= UpdateChallengeData;
                FinishGameRequest.Instance.ResponseReceived += UpdateChallengeData;
                FinishGameRequest.Instance.SetChallengeProgress(data);
        }

        /// <summary>
        /// A failed response clears the update flag, so ShouldGetChallenge lets the next fetch go.
        /// </summary>
        void UpdateChallengeData(bool wasSuccessful, FinishGameRequestResponse data) {
                if(!wasSuccessful) {
                        m_challengeUpdatePending = false;
                        return;
                }

                // The challenge is rebuilt from the response only when online requests are on.
                if (OnlineRequestSwitch.UseOnlineRequest)
                {
                        // Progress is also written to the game state's challenge when one exists,
                        // so both agree on the reported value.
                        var challenge = Challenge.Create(data.reportChallengeProgress);
                        // Challenge.Progress reads the game state's challenge, so the reported progress goes there.
                        if(GameData.Instance.Challenge != null)
                                GameData.Instance.Challenge.Progress = data.reportChallengeProgress.Progress;
                        InternChallengeData = challenge;
                        m_challengeUpdatePending = false;
                        if(OnChallengeChanged != null) {
                                OnChallengeChanged(CurrentChallenge);
                        }
                        foreach(ChallengeHandler handler in m_toCallBack) {
                                handler(challenge);
                        }
                        m_toCallBack.Clear();
                }
        }

        /// <summary>
        /// force bypasses ShouldGetChallenge. Clearing the challenge and setting the pending flag
        /// before sending makes later calls skip until the response arrives. On success the
        /// challenge is stored and the messages bundled in the response are forwarded to
        /// ClientHandler; on failure only the pending flag is cleared.
        /// </summary>
        public void GetChallenge(bool force = false) {
                if(force || ShouldGetChallenge()) {
                        InternChallengeData = null;
                        m_challengeUpdatePending = true;
                        var pmfRequest = new PMFNetRequest<PMFNetRequestData, GetChallengeResponse>(GetChallengeRequest, response =>
                            {
                                    if(response.Success) {
                                            HandleSuccessfulGetChallengeResponse(response.Data.getChallenge);
                                            ClientHandler.Instance.UpdateMessages(response.Data.getMessages);
                                    }
                                    else {
                                            m_challengeUpdatePending = false;
                                    }
                            }, null);
                        pmfRequest.Send();
                }
        }

        /// <summary>
        /// A fetch is needed only when there is no current challenge or its time left is zero or
        /// less, and no request is outstanding. Example: a challenge with 30 left returns false;
        /// after an update message clears it, this returns true unless a request is pending.
        /// </summary>
        bool ShouldGetChallenge() {
                if(InternChallengeData != null && InternChallengeData.GetCurrentTimeLeft() > 0) {
                        return false;
                }
                if(m_challengeUpdatePending) {
                        return false;
                }
                return true;
        }

        /// <summary>
        /// Stores the challenge and clears the pending flag before notifying, so handlers that read
        /// CurrentChallenge see the new data. The callback list is emptied afterwards, so each
        /// handler fires once.
        /// </summary>
        void HandleSuccessfulGetChallengeResponse(ResponseChallengeData response) {
                Challenge challenge = Challenge.Create(response);
                InternChallengeData = challenge;
                m_challengeUpdatePending = false;
                foreach(ChallengeHandler handler in m_toCallBack) {
                        handler(challenge);
                }
                if(OnChallengeChanged != null) {
                        OnChallengeChanged(CurrentChallenge);
                }
                m_toCallBack.Clear();
        }

        /// <summary>
        /// Set on user-ID change; cleared only when a caller passes resetForceGetChallenge.
        /// </summary>
        bool forceGetChallenge = false;

        /// <summary>
        /// Uses challenge data delivered with another response instead of sending a request, and
        /// applies it only when forced or when ShouldGetChallenge allows it. resetForceGetChallenge
        /// clears the force flag whether or not the response was applied.
        /// </summary>
        public void GetChallenge(ResponseChallengeData response, bool resetForceGetChallenge = false)
        {
                bool getChallenge = forceGetChallenge || ShouldGetChallenge();
                if(getChallenge) {
                        InternChallengeData = null;
                        HandleSuccessfulGetChallengeResponse(response);
                }
                if(resetForceGetChallenge) {
                    forceGetChallenge = false;
                }
        }

        public delegate void ChallengeHandler(Challenge challenge);
}

/// <summary>
/// Payload of the getChallenge request: challenge data plus messages, both starting as new empty
/// instances.
/// </summary>
public class GetChallengeResponse : PMFNetResponseData {
        public ResponseChallengeData getChallenge = new ResponseChallengeData();
        public ResponseMessageList getMessages = new ResponseMessageList();
}
