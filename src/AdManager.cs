/*
 * Sets up ad playback from configured unit ids and then reacts to rewarded video and interstitial
 * events. Init reads a rotation counter and three ad unit ids, passes them with fixed flags to the
 * base class, and subscribes the handlers below. When a rewarded video pays out,
 * onRewardVideoReceivedReward credits fuel or hard currency and shows a reward popup. The static
 * CanShowIngameAd combines session counts, game counters, global flags and interstitial readiness
 * to decide whether an in-game ad may play. The object is kept across scene loads, so its handlers
 * stay subscribed in every scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MIVEFEN.ProjectPluginParameters;
using MIVEFEN.MoPubLib;
using MIVEFEN.Localization;
using MIVEFEN;

public class AdManager : AdManagerBase<AdManager>
{
    private static string LogTag
    {
        get { return "[AdManager]"; }
    }

    /// <summary>
    /// Handlers are subscribed only after base.Init, so no rewarded video callback reaches this
    /// class before Init has run; each call to Init adds another subscription of every handler.
    /// </summary>
    public override void Init()
    {
        var sessionCounter = TSVManager.instance.IngameRotationCounter;
        var entryFullscreenId = ParameterManager.Instance.Get("ads_mopub_fs_entry");
        var inGameFullscreenId = ParameterManager.Instance.Get("ads_mopub_fs_ingame");
        var rewardedVideoId = ParameterManager.Instance.Get("ads_mopub_fs_video");
        var rewardedVideoUnitySoundEffectVolume = string.Empty;
        var rewardedVideoUnitySoundEffectMute = string.Empty;
        var rewardedVideoRewardAutomatically = true;
        var skipToBackgroundIfAdNotReady = false;
        var canShowRewardedVideoWhenOffline = false;
        var enableTestEnvironment = false;

        base.Init(sessionCounter, entryFullscreenId, inGameFullscreenId, rewardedVideoId, rewardedVideoUnitySoundEffectVolume, rewardedVideoUnitySoundEffectMute, rewardedVideoRewardAutomatically, skipToBackgroundIfAdNotReady, canShowRewardedVideoWhenOffline, enableTestEnvironment);

        ListenToRewardedVideoEvents();
    }

    private void ListenToRewardedVideoEvents()
    {
        RewardedVideoReceivedEvent += RewardedVideoReceived;
        RewardedVideoReceiveFailedEvent += RewardedVideoReceiveFailed;
        RewardedVideoDismissedEvent += RewardedVideoDismissed;
        RewardedVideoShownEvent += RewardedVideoShown;
        RewardedVideoFailedToPlayEvent += RewardedVideoFailedToPlay;
        NetworkStateChangedEvent += NetworkStateChanged;
        InterstitialDismissedEvent += InterstitialDismissed;
        RewardedVideoReceivedRewardEvent += onRewardVideoReceivedReward;
    }

    /// <summary>
    /// Picks the reward by mode. Unlimited mode pays hard currency sized from Global.MaxGasSize.
    /// With fuel available, ShowAdSliderGasOrHard 0 tops up fuel, 1 pays hard currency, and 2 tops
    /// up fuel. Without fuel it pays hard currency. asGas then decides which amount and label the
    /// popup shows.
    /// </summary>
    void onRewardVideoReceivedReward()
    {
        bool asGas = false;
        int count = 0;
        int hard = 0;

        if (Global.isUnlimited)
        {
            hard = TSVManager.instance.BonusHard(Global.MaxGasSize);
            ShopManager.instance.CreditBalance(hard,ShopManager.CurrencyType.hard);
        }
        else if (ConfigurationManager.Instance.configuration.fuelAvailable)
        {
            if (Global.ShowAdSliderGasOrHard == 0)
            {
                int before = Global.CurrentFuel;
                Global.SetFuel(TSVManager.instance.BonusGas(Global.CurrentFuel));
                // count is the fuel actually gained, measured after SetFuel stored its value; e.g.
                // fuel 20 set to 35 reports 15.
                count = Global.CurrentFuel - before;

                asGas = true;
            }
            else if (Global.ShowAdSliderGasOrHard == 1)
            {
                hard = TSVManager.instance.BonusHard(Global.CurrentFuel);
                ShopManager.instance.CreditBalance(hard, ShopManager.CurrencyType.hard);
            }
            else if (Global.ShowAdSliderGasOrHard == 2)
            {
                asGas = true;

                // Once the stored fuelCapacity reaches GasUpdateCount, the amount comes from
                // GasVideo with capacity minus one (capacity 3 passes 2); below that it uses the
                // same BonusGas rule as mode 0.
                if (PlayerPrefs.GetInt("fuelCapacity") >= TSVManager.instance.GasUpdateCount)
                {
                    int before = Global.CurrentFuel;
                    Global.SetFuel(TSVManager.instance.GasVideo(PlayerPrefs.GetInt("fuelCapacity") - 1));
                    count = Global.CurrentFuel - before;
                }
                else
                {
                    int before = Global.CurrentFuel;
                    Global.SetFuel(TSVManager.instance.BonusGas(Global.CurrentFuel));
                    count = Global.CurrentFuel - before;
                }

            }
        }
        else
        {
            hard = TSVManager.instance.BonusHard(Global.CurrentFuel);
            ShopManager.instance.CreditBalance(hard, ShopManager.CurrencyType.hard);
        }

        var received = LocalizationManager.GetText("adSlider_received");
        var receivedHard = LocalizationManager.GetText("received_hard");
        var receivedGas = LocalizationManager.GetText("received_gas");

        // In the build index 1 scene the popup always shows. In other scenes a set
        // isNotShowingAdsRewardPopup suppresses it once and is cleared, so the following reward
        // shows it again; the currency has already been credited either way.
        if(SceneManager.GetActiveScene().buildIndex == 1)
        {
            MenuController.instance.UpdateMoney();

            MenuController.instance.popupReceivedReward.gameObject.SetActive(true);

            if (!asGas)
            {
                MenuController.instance.popupReceivedReward.text.text = string.Format("{0} {1} {2}", received, hard, receivedHard);
            }
            else
            {
                MenuController.instance.popupReceivedReward.text.text = string.Format("{0} {1} {2}", received, count, receivedGas);
            }
        }
        else
        {
            if (Global.isNotShowingAdsRewardPopup)
            {
                Global.isNotShowingAdsRewardPopup = false;
                return;
            }
            else
            {
                MenuController.instance.UpdateMoney();

                MenuController.instance.popupReceivedReward.gameObject.SetActive(true);

                if (!asGas)
                {
                    MenuController.instance.popupReceivedReward.text.text = string.Format("{0} {1} {2}", received, hard, receivedHard);
                }
                else
                {
                    MenuController.instance.popupReceivedReward.text.text = string.Format("{0} {1} {2}", received, count, receivedGas);
                }
            }
        }
    }

    /// <summary>
    /// A newly loaded rewarded video offers the free premium slider only when the build index 1
    /// scene is active.
    /// </summary>
    private void RewardedVideoReceived()
    {
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            MenuController.instance.ShowFreePremiumSlider();
        }
    }

    private void RewardedVideoReceiveFailed()
    {
    }

    private void RewardedVideoDismissed()
    {
        // Invoke looks the method up by name after 2 seconds, so renaming RefreshRewardedVideo
        // would stop this call without a compile error; ResetStateForVungle cancels a pending
        // call.
        Invoke("RefreshRewardedVideo", 2.0f);
    }

    private void RewardedVideoShown()
    {
    }

    private void RewardedVideoFailedToPlay()
    {
    }

    private void NetworkStateChanged(bool connectionAvailable)
    {
    }

    private void RefreshRewardedVideo()
    {
    }

    public static bool CanShowIngameAd()
    {
		// True only when IngameSessionCounter is non-zero and SessionsCount has reached it; e.g.
		// counter 3 needs at least 3 sessions, and counter 0 blocks in-game ads entirely.
		bool sessionPassed = TSVManager.instance.IngameSessionCounter != 0 && !(Global.SessionsCount < TSVManager.instance.IngameSessionCounter);

        // The && chain short-circuits, so IsInterstitialReady is queried only after the session
        // test passes.
        return sessionPassed && IsInterstitialReady() && IsGameplayCounterHigher && Global.showInGameAd && Global.CanShowAds;
    }

    private static bool IsGameplayCounterHigher
    {
        get
        {
            // Needs GameCounter to have reached GameCounterForAd; e.g. 4 games against a threshold
            // of 5 returns false.
            return Global.CanShowAds && !(SessionInfo.GameCounter < SessionInfo.GameCounterForAd);
        }
    }

    private void InterstitialDismissed()
    {
        Invoke("RefreshRewardedVideo", 2.0f);
    }

    void ResetStateForVungle()
    {
        CancelInvoke("RefreshRewardedVideo");
    }

    private void Awake()
    {
        // Keeping this object across scene loads preserves its subscriptions and any pending
        // Invoke.
        DontDestroyOnLoad(gameObject);
    }
}
