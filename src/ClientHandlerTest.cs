/*
 * A debug harness driven by ClientHandler, which calls Start once and Update every frame. Start
 * subscribes logging handlers to inbox, currency, level-up, sidekick, friend and game-end events.
 * Update polls keyboard shortcuts, which stay inactive until the up arrow toggles them on. Once
 * active, keys open the shop, log costs and friends, toggle request errors, accept all messages,
 * push a test level-up message, send a trade, slow time and clear the session token.
 */
using UnityEngine;
using System.Collections.Generic;
using Priberen.MobileFramework;
using Galvomex;

/// <summary>
/// Client handler test is used for testing features of the clienthandler(object)
/// </summary>
public class ClientHandlerTest
{
        /// <summary>
        /// Count of trade requests sent with J and not yet answered; keeps at most one in flight.
        /// </summary>
        int callbacks = 0;

        /// <summary>
        /// Toggled with N; a static public getter lets other code read it.
        /// </summary>
        public static bool CauseRequestErrors
        {
                get;
                private set;
        }

        /// <summary>
        /// Starts true, so no shortcut except the up arrow works until toggled.
        /// </summary>
        private bool testLocked = true;

        //Functions for events
        private void newMessage(ClientMessage m)
        {
                if (m == null)
                {
                        Galvomex.Debug.Log("<color=orange>Some messages are in the inbox!</color>");
                        return;
                }

                string message = "<color=orange>New Message:</color>" + m.GetType() + "\n";
                message += m.Message.MessageId + "= Message:" + m.Message.Message + ", From:" + m.Message.From + "(" + m.Message.GetSenderInfo("Name", string.Empty) +  "), To:" + m.Message.To + ", Subject:" + m.Message.Subject + ", Category:" + m.Message.Category + "\n";
                foreach (ResponseMessage.ResponseAttachment attachment in m.Message.Attachments)
                {
                        message += attachment.ItemId + ": " + attachment.Amount + " // ";
                }
                Galvomex.Debug.Log(message);
        }

        /// <summary>
        /// Uses the same format as newMessage, for messages the inbox reports as no longer valid.
        /// </summary>
        private void invalidMessage(ClientMessage m)
        {
                string message = "<color=orange>Message no longer valid:</color>" + m.GetType() + "\n";
                message += m.Message.MessageId + "= Message:" + m.Message.Message + ", From:" + m.Message.From + "(" + m.Message.GetSenderInfo("Name", string.Empty) + "), To:" + m.Message.To + ", Subject:" + m.Message.Subject + ", Category:" + m.Message.Category + "\n";
                foreach (ResponseMessage.ResponseAttachment attachment in m.Message.Attachments)
                {
                        message += attachment.ItemId + ": " + attachment.Amount + " // ";
                }
                Galvomex.Debug.Log(message);
        }

        /// <summary>
        /// Experience is logged only when present; the level percentage is scaled by 100, so 0.25
        /// prints as 25%.
        /// </summary>
        private void currencyUpdate(ResponseCurrencyData currency)
        {
                string message = "<color=orange>Currency Updated: </color>";
                message += currency.SoftCurrency + " softcurrency / " + currency.HardCurrency + " hardcurrency\n";
                if (currency.ExperienceData != null)
                {
                        message += currency.ExperienceData.Experience + " xp [" + currency.ExperienceData.Level + "] (+" + currency.ExperienceData.ExperienceToNextLevel + ")= " + currency.ExperienceData.PercentageOfLevel * 100 + "%";
                }
                Galvomex.Debug.Log(message);
        }

        private void levelEarned(LevelUpMessage message)
        {
                Galvomex.Debug.Log("<color=orange>Reached level: " + message.Level + "</color>");
        }

        private void sidekickUpdate(RsSidekickShopInfo data)
        {
                Galvomex.Debug.Log("<color=orange>Sidekicks changed!</color>");
        }

        /// <summary>
        /// Reads handlers through ClientHandler.Instance, so it must run after the singleton and
        /// its handlers exist.
        /// </summary>
        public void Start()
        {
                MessageInbox.Instance.OnNewMessage += newMessage;
                MessageInbox.Instance.OnInvalidMessage += invalidMessage;
                ClientHandler.Instance.Currency.OnCurrencyUpdate += currencyUpdate;
                ClientHandler.Instance.LevelUpClient.OnLevelUp += levelEarned;
                ClientHandler.Instance.SidekickClient.OnNewSidekickUpdate += sidekickUpdate;
                PMF.Instance.ActiveUser.Connection.OnFriendChanged += () => {
                        Galvomex.Debug.Log("<color=orange>Friends updated!</color>");
                };
                // Reads the debrief from MainGameClient rather than from the event argument.
                ClientHandler.Instance.MainGameClient.OnGameEnded += sc => {
                        var debrief = ClientHandler.Instance.MainGameClient.CurrentDebriefData;
                        string text = "<color=orange>Maingame Level " + debrief.Level + " FINISHED</color>\n";
                        text += "Won: " + debrief.Won + (debrief.NewHighscore ? " (NEW HIGHSCORE!)" : string.Empty) + "\n";
                        text += "Score: " + debrief.Score + " (old score: " + debrief.OldScore + ")\n";
                        text += "Ducks: " + debrief.Ducks + "\n";
                        text += "SoftCurrency: " + debrief.AmountOfSoftCurrency + "\n";
                        Galvomex.Debug.Log(text);
                };
        }

        /// <summary>
        /// Returns before reading input while PMF is missing.
        /// </summary>
        public void Update()
        {
                if (PMF.Instance == null)
                {
                        return;
                }

                // Toggling off returns at once; toggling on continues, so other keys pressed in
                // the same frame are handled.
                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                        testLocked = !testLocked;

                        if (testLocked)
                        {
                                Galvomex.Debug.Log("<color=red>Test input deactivated</color>");
                                return;
                        }
                        else
                        {
                                Galvomex.Debug.Log("<color=green>Test input activated</color>");
                        }
                }

                if (testLocked)
                {
                        return;
                }

                if (Input.GetKeyDown(KeyCode.S))
                {
                        UIRealmoneyShop.Open();
                }

                // Logs the sidekick price and currency only when a cost is available.
                if (Input.GetKeyDown(KeyCode.H))
                {
                        string message = "<color=orange>Cost Infos:</color>\n";
                        ResponseTrade responseTrade = ClientHandler.Instance.SidekickClient.GetSidekickCost();
                        message += ("Sidekicks: ");
                        if (responseTrade != null)
                        {
                                message += ("Normal (" + responseTrade.Price + " " + responseTrade.Currency + ")\n");
                        }
                        Galvomex.Debug.Log(message);
                }

                if (Input.GetKeyDown(KeyCode.N))
                {
                        CauseRequestErrors = !CauseRequestErrors;
                }

                // Accepts every inbox message, passing an empty string.
                if (Input.GetKeyDown(KeyCode.F))
                {
                        List<ClientMessage> messages = MessageInbox.Instance.GetAllMessages();
                        Galvomex.Debug.Log("<color=orange>Accept all messages: " + messages.Count + "</color>\n");
                        foreach (ClientMessage message in messages)
                        {
                                message.Accept(string.Empty);
                        }
                }

                if (Input.GetKeyDown(KeyCode.L))
                {
                        printFriends();
                }

                // Pushes a level-up message built from a fixed message text into the inbox, which
                // fires newMessage.
                if (Input.GetKeyDown(KeyCode.G))
                {
                        ResponseMessage m = new ResponseMessage();
                        m.Message = "59286";
                        MessageInbox.Instance.PushMessage(new LevelUpMessage(m));
                }

                // GetKey fires while J is held, but the counter allows a new trade only after the
                // previous response has decremented it.
                if (Input.GetKey(KeyCode.J) && callbacks < 1)
                {
                        callbacks++;
                        ClientHandler.Instance.Currency.Trade("IAMACHEAT0R", response =>
                        {
                                callbacks--;
                        }, null);
                }

                // While test input is active this runs every frame, so timeScale is set to 1
                // whenever Z is not held.
                if(Input.GetKey(KeyCode.Z)) {
                        Time.timeScale = 0.1f;
                } else {
                        Time.timeScale = 1;
                }

                // Sets the active session's token to an empty string.
                if(Input.GetKeyDown(KeyCode.K)) {
                        PMF.Instance.ActiveSession.Token = string.Empty;
                }
        }

        /// <summary>
        /// Sends two friend requests whose callbacks run independently, so the two logs can appear
        /// in either order. Entries for the user are wrapped in a white color tag. The second list
        /// omits the account ID and the highest level, which shows as 0 when there is no relation.
        /// </summary>
        void printFriends()
        {
                PMFUser user = PMF.Instance.ActiveUser;
                user.GetFriends("HeroZero", friends =>
                {
                        if(friends == null) {
                                return;
                        }
                        string log = "<color=orange>Friends (HeroZero):</color> Friends (can gift / can request / Message / Tornament / ):\n";
                        foreach(PMFFriend friend in friends) {
                                HPFriend hpFriend = friend as HPFriend;
                                log += (hpFriend.IsUser() ? "<color=white>" : string.Empty) + hpFriend.Name + " (" + hpFriend.UserId + " / " + hpFriend.AccountID + ")-" + (hpFriend.Relation != null ? hpFriend.Relation.HighestLevel : 0).ToString() + "-: " + hpFriend.CanReceiveGift() + " (" + hpFriend.GetTimeToReceiveGift() + ") / " + hpFriend.CanReceiveRequest() + " / " + hpFriend.TournamentScore + (hpFriend.IsUser() ? "</color>" : string.Empty) + " \n";
                        }
                        Galvomex.Debug.Log(log + "\n");
                });
                user.GetFriends("Facebook", friends =>
                {
                        if(friends == null) {
                                return;
                        }
                        string log = "<color=orange>Friends (Facebook):</color> Friends (can gift / can request / Message / Tornament / ):\n";
                        foreach(PMFFriend friend in friends) {
                                HPFriend hpFriend = friend as HPFriend;
                                log += (hpFriend.IsUser() ? "<color=white>" : string.Empty) + hpFriend.Name + " (" + hpFriend.UserId + "): " + hpFriend.CanReceiveGift() + " (" + hpFriend.GetTimeToReceiveGift() + ") / " + hpFriend.CanReceiveRequest() + " / " + hpFriend.TournamentScore + (hpFriend.IsUser() ? "</color>" : string.Empty) + " \n";
                        }
                        Galvomex.Debug.Log(log + "\n");
                });
        }
}
