/*
 * Forwards game tracking events and in-app purchases to the Adjust SDK. Each event ID is turned
 * into an Adjust event token through the ServicesIO mapping, and a null or empty token means
 * nothing is sent. The constructor starts the SDK with the given token and the configured
 * environment and log level. DoEventTracking first handles milestone events: first purchase, first
 * win of a level, second login and the sidekick tutorial. Payment and Login return after their
 * milestone check; every other event falls through to a lookup under its own ID. Purchases are
 * reported as euro revenue, and other currencies are converted through an exchange-rate callback.
 */
using System;
using System.Collections.Generic;
using Galvomex;
using com.adjust.sdk;
using CielaSpike;
using JetBrains.Annotations;
using Priberen.MobileFramework;
using PlayerPrefs = UnityEngine.PlayerPrefs;

public class AdjustService : TrackingService
{
    /// <summary>
    /// These are mapping keys, not Adjust tokens; if a key has no mapping, its milestone is skipped
    /// without error.
    /// </summary>
    private const string FirstPurchaseId = "FirstPayment";
    private const string SecondLoginId = "SecondLogin";
    private const string FirstSidekickId = "FirstSidekick";

    private ServicesIO m_serviceIO;

    public AdjustService(string token, ServicesIO serviceIO) : base(TrackingType.Event | TrackingType.InAppPurchase)
    {
        m_serviceIO = serviceIO;
        var adjustConfig = m_serviceIO.Data.Adjust;

        PMF.Log(string.Format("Setting Adjust - Token {0}, Environment {1}, LogLevel {2}", adjustConfig.Token, adjustConfig.Environment, adjustConfig.LogLevel), PMFLogLevel.Verbose);
        // The SDK is started with the token parameter; environment and log level come from the
        // service data.
        AdjustConfig config = new AdjustConfig(token, m_serviceIO.Data.Adjust.Environment);
        config.setLogLevel(m_serviceIO.Data.Adjust.LogLevel);
        Adjust.start(config);
    }

    protected override void DoEventTracking(string eventId, Dictionary<string, string> payload)
    {
        Debug.Log("Adjust tracking service for event ID: " + eventId);
        // A first-purchase milestone is sent only while the user is not yet flagged as paying. The
        // early return keeps Payment out of the generic lookup below, because revenue for that
        // token is sent by DoInApPurchaseTracking.
        if(eventId == "Payment")
        {
            if (!ClientHandler.Instance.User.UserData.PayingUser)
            {
                string token = m_serviceIO.GetAdjustMapping(FirstPurchaseId);
                if(!string.IsNullOrEmpty(token))
                {
                    AdjustEvent adjustEvent = new AdjustEvent(token);
                    Adjust.trackEvent(adjustEvent);
                }
            }
            return;
        }

        if(eventId == "LevelEnd")
        {
            // The payload must contain LevelID and Success as parseable strings; a missing key or
            // bad format throws here.
            int levelId = int.Parse(payload["LevelID"]);
            bool success = bool.Parse(payload["Success"]);

            RsSaveGame.LevelData levelData = GameData.Instance.GetLevelData(levelId);

            int amountOfTimesWon = GameData.Instance.TimesWonPerLevel(levelId);

            PMF.Log(string.Format("Tracking event for level {0} with {1} stars. Level was won {2} times. Has won this level? - {3}", levelId, levelData.Ducks, amountOfTimesWon, success), PMFLogLevel.Verbose);
            // Only the first recorded win triggers a milestone. Winning level 7 for the first time
            // looks up "CompletedLevel7", while a second win (count 2) skips it. Execution then
            // continues to the generic lookup for "LevelEnd".
            if(amountOfTimesWon == 1 && success)
            {
                string completedLevelId = "CompletedLevel"+levelId;
                string levelFinishedToken = m_serviceIO.GetAdjustMapping(completedLevelId);

                PMF.Log(string.Format("Tracking event {0} with {1}", completedLevelId, levelFinishedToken), PMFLogLevel.Verbose);
                if(!string.IsNullOrEmpty(levelFinishedToken))
                {
                    AdjustEvent adjustEvent = new AdjustEvent(levelFinishedToken);
                    Adjust.trackEvent(adjustEvent);
                }
            }
        }

        if (eventId == "Login")
        {
            // A per-user PlayerPrefs flag makes SecondLogin fire once per user on this device, and
            // never in a newly registered session. The flag is stored only after an event was
            // actually sent, so a missing mapping leaves the milestone pending for a later login.
            string sessionId = "adjust_login_"+PMF.Instance.ActiveUser.UserId;
            if(!PMF.Instance.IsNewlyRegistered && PlayerPrefs.GetInt(sessionId, 0) == 0)
            {
                string token = m_serviceIO.GetAdjustMapping(SecondLoginId);
                if(!string.IsNullOrEmpty(token))
                {
                    AdjustEvent adjustEvent = new AdjustEvent(token);
                    Adjust.trackEvent(adjustEvent);
                    PlayerPrefs.SetInt(sessionId, 1);
                    PlayerPrefs.Save();
                }
            }
            return;
        }
        // The && short-circuits, so TutorialStepID is read only for tutorial events, and there a
        // missing key throws. Afterwards the event still reaches the generic lookup.
        if(eventId == "TutorialStepComplete" && payload["TutorialStepID"] == "Metagame_Sidekick_Tutorial")
        {
            string token = m_serviceIO.GetAdjustMapping(FirstSidekickId);
            if(!string.IsNullOrEmpty(token))
            {
                AdjustEvent adjustEvent = new AdjustEvent(token);
                Adjust.trackEvent(adjustEvent);
            }
        }

        // Generic path: any event that reaches this point is sent under its own ID's mapping, if
        // one exists.
        string trackingToken = m_serviceIO.GetAdjustMapping(eventId);
        if (!string.IsNullOrEmpty(trackingToken))
        {
            AdjustEvent adjustEvent = new AdjustEvent(trackingToken);
            Adjust.trackEvent(adjustEvent);
        }

    }

    protected override void DoInApPurchaseTracking(PMFInAppPurchases.SKUInfo info, int quantity, string receipt, string receiptSignature, string transactionIdentifier)
    {
        if (info == null)
        {
            return;
        }

        // The leading number of the price text is scaled by 100. If it yields 4.99, productPrice
        // is 499.
        double productPrice = info.Price.ParseDoublePrefix() * 100;
        string eventToken = m_serviceIO.GetAdjustMapping("Payment");
        if (string.IsNullOrEmpty(eventToken))
        {
            return;
        }
        // The currency code is compared case-insensitively, so "eur" is also sent directly without
        // conversion.
        if (info.PriceCurrencyCode.ToUpper() == "EUR")
        {
            DoTrackEURRevenue(eventToken, productPrice);
            return;
        }

        // Revenue is sent only from this callback and only on success. A rate of 0.9 turns 499
        // into 449.1 EUR; if the lookup fails, the purchase is not reported.
        ExchangeRates.GetExchangeRate(info.PriceCurrencyCode, "EUR", (success, rate) =>
        {
            if(success)
            {
                DoTrackEURRevenue(eventToken, rate*productPrice);
            }

        });


    }

    void DoTrackEURRevenue(string eventToken, double productPrice)
    {
        AdjustEvent purchaseEvent = new AdjustEvent(eventToken);
        purchaseEvent.setRevenue(productPrice, "EUR");
        Adjust.trackEvent(purchaseEvent);
    }
}
