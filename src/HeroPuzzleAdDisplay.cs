/*
 * Keeps one display per ad type and uses it to show, preload and reward ads. ShowAd replaces the
 * display's finish and fail handlers with wrappers that run the caller's callbacks and then clear
 * both events. IsAllowedToDisplayAd adds game rules: no interstitials for paying users and no
 * video at or above the energy soft cap. It also requires a minimum level, checks a per-type
 * cooldown stored in PlayerPrefs, and limits how often ads appear by a call count. A begin-game
 * server response either sets that cooldown or requests an ad, and a successful rewarded ad asks
 * the server for the reward, whose inbox message can open a popup.
 */
using Galvomex;
using Priberen.MobileFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = Galvomex.Debug;


public class HeroPuzzleAdDisplay : AdDisplay
{


    public HeroPuzzleAdDisplay()
    {
        // The handler is static and created by the first display, so one inbox subscription serves
        // every ad type.
        if (popupHandler == null) popupHandler = new AdRewardPopupHandler();
    }

    /// <summary>
    /// Filled on demand by Get; entries are only ever added, so each ad type keeps a single
    /// display.
    /// </summary>
    private static Dictionary<AdTypes, HeroPuzzleAdDisplay> AdDisplays = new Dictionary<AdTypes, HeroPuzzleAdDisplay>();



    public event Action FailEvent;
    public event Action<bool> FinishedEvent;

    static AdRewardPopupHandler popupHandler;

    /// <summary>
    /// Counts ad requests on this display: it goes up when a begin-game response allows an ad, goes
    /// down when an interstitial fails, and is checked against Frequency.
    /// </summary>
    private int calls;

    public static AdTypes BeginGameAd
    {
        get { return AdTypes.Interstitial; }
    }

    public static HeroPuzzleAdDisplay Get(AdTypes adType)
    {
        if (!AdDisplays.ContainsKey(adType))
        {
            AdDisplays.Add(adType, new HeroPuzzleAdDisplay { AdType = adType });
        }
        return AdDisplays[adType];
    }

    public static void ShowAdStartingGame()
    {
        var ad = Get(BeginGameAd);
        // Removing the handler before adding it keeps it attached exactly once, however many games
        // are started.
        BeginGameRequest.Instance.ResponseReceived -= ad.HandleBeginGameResponse;
        BeginGameRequest.Instance.ResponseReceived += ad.HandleBeginGameResponse;
        ShowAd(BeginGameAd);
    }

    public static void ShowAd(AdTypes adType, Action<bool> finishedCallback = null, Action failCallback = null)
    {
        var ad = Get(adType);

        Action removeCallbacks = () =>
        {
            ad.FinishedEvent = null;
            ad.FailEvent = null;
        };

        // Both wrappers clear both events after they run, so the caller hears about only one
        // outcome of this request.
        Action<bool> wrappedFinishedCallback = (o =>
        {
            if (finishedCallback != null) finishedCallback(o);
            removeCallbacks();
        });
        Action wrappedFailCallback = (() =>
        {
            if (adType == AdTypes.Interstitial)
            {
                // A failed interstitial gives its count back, so it does not shift the Frequency
                // cycle.
                Get(adType).calls -= 1;
            }
            if (failCallback != null) failCallback();
            removeCallbacks();
        });


        // Assigning null first drops handlers left over from an earlier request that never
        // finished or failed.
        ad.FinishedEvent = null;
        ad.FinishedEvent += wrappedFinishedCallback;
        ad.FailEvent = null;
        ad.FailEvent += wrappedFailCallback;

        ad.ShowAd(adType == AdTypes.Interstitial);
    }

    public static void PreloadAd(AdTypes adType)
    {
        var ad = Get(adType);
        // Clears handlers left by an earlier ShowAd before preloading.
        ad.FinishedEvent = null;
        ad.FailEvent = null;
        ad.PreloadAd();
    }

    public int CoolDownInMinutes
    {
        get { return Data.GetInt32("cooldown_in_minutes"); }
    }

    public int Frequency
    {
        get { return Data.GetInt32("frequency"); }
    }

    public int MinimumPlayerLevelToDisplayAd
    {
        get { return Data.GetInt32("minimum_player_level"); }
    }

    public int EnergyReward
    {
        get { return Data.GetInt32("energy_reward"); }
    }

    private DateTime NextCoolDownTime
    {
        get
        {
            var key = AdType + "_advertisement_cooldown";
            var value = PlayerPrefs.GetString(key, string.Empty);
            // A missing or empty key means no cooldown, because MinValue is earlier than any
            // current time.
            if (string.IsNullOrEmpty(value))
            {
                return DateTime.MinValue;
            }
            // RoundtripKind reads back the "o" format written by the setter, including its
            // DateTimeKind.
            return DateTime.Parse(value, null, System.Globalization.DateTimeStyles.RoundtripKind);
        }
        set
        {
            var key = AdType + "_advertisement_cooldown";
            var valueString = value.ToString("o");
            PlayerPrefs.SetString(key, valueString);
            PlayerPrefs.Save();
        }
    }

    ~HeroPuzzleAdDisplay()
    {
        BeginGameRequest.Instance.ResponseReceived -= HandleBeginGameResponse;
    }

    public void CleanUp()
    {
        Ads.GetSelector(AdType).ClearEventListeners();
    }

    protected override bool IsAllowedToDisplayAd()
    {
        if (!base.IsAllowedToDisplayAd()) return false;
        if(AdType == AdTypes.Interstitial && ClientHandler.Instance.User.UserData.PayingUser) return false;
        if(AdType == AdTypes.Video && ClientHandler.Instance.Currency.CurrentCurrency.PlayEnergyData.CurrentEnergy >= HP.Currency.PlayEnergySoftCap) return false;
        // A comparison of 0 or more means the current time is at or past the stored cooldown end.
        var comparison = DateTime.Now.CompareTo(NextCoolDownTime);
        var aboveLevel = MinimumPlayerLevelToDisplayAd <= ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel;
        // An int is compared with 0.01f, so a cooldown of 0 or less skips the time check and any
        // positive value enables it.
        var pastCooldown = CoolDownInMinutes <= 0.01f || comparison >= 0;
        // Frequency 0 turns the limit off; with Frequency 3, calls of 0, 3 and 6 pass, while 1, 2,
        // 4 and 5 are refused.
        var withinFrequency = Frequency == 0 || calls % Frequency == 0;
        return aboveLevel && pastCooldown && withinFrequency;
    }

    void HandleBeginGameResponse(bool wasSuccessful, BeginGameRequestResponse data)
    {
        if (wasSuccessful && data != null)
            HandleAdCoolingResponse(data.ad_is_cooling);
    }

    private void HandleAdCoolingResponse(NetResponseCooldown data)
    {
        // A duration of zero or less means the server allows an ad now: the cooldown is cleared,
        // calls goes up, and the ad is requested. The flag records that a video came through this
        // path.
        if (data.CoolDownDuration <= 0)
        {
            videoAdWasRequested = AdType == AdTypes.Video;
            NextCoolDownTime = DateTime.MinValue;
            calls++;
            AdRequested();
        }
        else
        {
            // A positive duration is in seconds; the end time is stored locally, so
            // IsAllowedToDisplayAd refuses ads until then.
            NextCoolDownTime = DateTime.Now.AddSeconds(data.CoolDownDuration);
        }
    }

    protected override void NoAdAvailable()
    {
        if (FailEvent != null)
        {
            this.FailEvent();
        }
        base.NoAdAvailable();
    }

    private bool videoAdWasRequested;

    protected override void AdFinished(bool successfully)
    {
        base.AdFinished(successfully);

        // A finished video that did not come through a begin-game response without cooldown is
        // logged; the flag is cleared either way.
        if (AdType == AdTypes.Video && !this.videoAdWasRequested)
        {
            Debug.LogError("Ad finished but was not requested through hero puzzle: Cheat Alert!");
        }

        this.videoAdWasRequested = false;

        if (this.FinishedEvent != null)
        {
            this.FinishedEvent(successfully);
        }

        if (successfully)
        {
            // The reward and the cooldown apply only when the ad data sets a positive energy
            // reward; the reward itself is requested from the server.
            if (this.EnergyReward > 0)
            {
                this.RequestAdReward();
                if (CoolDownInMinutes > 0.01f)
                    NextCoolDownTime = DateTime.Now.AddMinutes(CoolDownInMinutes);
            }

            if (AdType == AdTypes.Offerwall)
            {
                UIPopup.OpenGeneric(UIPopup.PopupType.Confirmation, "popup/adRewardTakesTime/header", "popup/adRewardTakesTime/text", "popup/adRewardTakesTime/button", "Icon_Info");
                // After the info popup, the client syncs with the server 10 seconds later.
                Async.Instance.WaitAndDo(new WaitForSeconds(10f), null, ClientHandler.Instance.Sync);
            }
        }
    }


    private void RequestAdReward()
    {

        // On success, the returned message list is passed to the client's message update.
        PMFNetRequest<NetRequestAdData, ResponseMessageList> request = new PMFNetRequest<NetRequestAdData, ResponseMessageList>("ad_reward", response =>
        {
            if (response.Success)
            {
                ClientHandler.Instance.UpdateMessages(response.Data);
            }

        }, NetRequestAdData.Create(AdType));

        request.Send();
    }

    /// <summary>
    /// Listens to the inbox for ad_reward messages and accepts each one that carries exactly one
    /// reward entry.
    /// </summary>
    public class AdRewardPopupHandler
    {
        public AdRewardPopupHandler()
        {
            ClientHandler.Instance.Messaging.Inbox.OnNewMessage += Inbox_OnNewMessage;
        }

        ~AdRewardPopupHandler()
        {
            if (PMF.Instance != null)
            {
                ClientHandler.Instance.Messaging.Inbox.OnNewMessage -= Inbox_OnNewMessage;
            }
        }

        private void Inbox_OnNewMessage(ClientMessage message)
        {
            if (message.Message.Category == "ad_reward")
            {
                Debug.Log("AD REWARD MESSAGE - reward types count: " + message.Reward.Count);
                if (message.Reward.Count == 1)
                {

                    // The popup opens only outside GameMain or while one of the listed menu scenes
                    // is loaded; the message is accepted either way.
                    if (!LoadSceneHelper.Instance.LoadedScenes.Contains("GameMain") || LoadSceneHelper.Instance.LoadedScenes.Contains("MenuPlayenergy") ||
                        LoadSceneHelper.Instance.LoadedScenes.Contains("MenuRealmoneyShop") || LoadSceneHelper.Instance.LoadedScenes.Contains("MenuShop"))
                    {
                        // With exactly one entry, ElementAt(0) gives that reward's currency key,
                        // and its amount goes into the popup text.
                        var key = message.Reward.ElementAt(0).Key;
                        var value = message.Reward[key].ToString();

                        string emoticon = HP.Currency.GetCurrencyEmoticon(key);
                        string spriteName = HP.Currency.GetSpriteName(key);

                        UIPopup.OpenGeneric(UIPopup.PopupType.Confirmation, "popup/adReward/header", LocText.Text("popup/adReward/text", value, emoticon), "popup/adReward/button", spriteName);

                    }
                    // Messages with zero or several reward entries are not accepted here.
                    message.Accept(string.Empty);
                }
            }
        }

    }
}
