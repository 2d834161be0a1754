// Stand-in for the studio's MoPub ad library (MIVEFEN.MoPubLib): no ad network is reached. No ad is
// loaded unless a test makes one ready; showing one raises the events in the order the scripts expect.
using System;
using System.Collections;
using UnityEngine;

namespace MIVEFEN.MoPubLib
{
    public class AdManagerBase<T> : MonoBehaviour where T : AdManagerBase<T>
    {
        static T instance;
        static bool rewardedVideoReady, interstitialReady;
        static bool initialized;

        public static Action RewardedVideoReceivedEvent, RewardedVideoReceiveFailedEvent, RewardedVideoDismissedEvent,
            RewardedVideoShownEvent, RewardedVideoFailedToPlayEvent, RewardedVideoReceivedRewardEvent,
            InterstitialShownEvent, InterstitialDismissedEvent;
        public static Action<bool> NetworkStateChangedEvent;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        var go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        public bool BannerShown { get; private set; }

        public virtual void Init() { }

        public void Init(int counter, string entryFullscreenId, string inGameFullscreenId, string rewardedVideoId, string key4, string key5, bool flag1, bool flag2, bool flag3, bool flag4)
        {
            initialized = true;
            AdNetwork.tryShowEntry = ShowInterstitial;
        }

        // Test hooks: an ad becomes ready only when a test says so.
        public static void MakeRewardedVideoReady() { rewardedVideoReady = true; RewardedVideoReceivedEvent?.Invoke(); }
        public static void MakeInterstitialReady() { interstitialReady = true; }
        public static void ResetAds()
        {
            rewardedVideoReady = interstitialReady = initialized = false;
            instance = null;
            RewardedVideoReceivedEvent = RewardedVideoReceiveFailedEvent = RewardedVideoDismissedEvent = RewardedVideoShownEvent =
                RewardedVideoFailedToPlayEvent = RewardedVideoReceivedRewardEvent = InterstitialShownEvent = InterstitialDismissedEvent = null;
            NetworkStateChangedEvent = null;
        }

        public static bool IsConnected() => Application.internetReachability != NetworkReachability.NotReachable;
        public static bool IsRewardedVideoReady() => rewardedVideoReady && IsConnected();
        public static bool IsInterstitialReady() => interstitialReady && IsConnected();

        // The video plays on the next frames, as a real ad does: shown, then the reward, then
        // dismissed.
        public static void ShowRewardedVideo()
        {
            if (!IsRewardedVideoReady()) { RewardedVideoFailedToPlayEvent?.Invoke(); return; }
            rewardedVideoReady = false;
            Instance.StartCoroutine(PlayVideo());
        }

        static IEnumerator PlayVideo()
        {
            yield return null;
            RewardedVideoShownEvent?.Invoke();
            yield return null;
            RewardedVideoReceivedRewardEvent?.Invoke();
            RewardedVideoDismissedEvent?.Invoke();
        }

        /// <summary>
        /// Shown and dismissed fire together within this call, whereas a real interstitial stays on
        /// screen until the user closes it; nothing shows before the Init that takes arguments has
        /// run.
        /// </summary>
        static bool ShowInterstitial()
        {
            if (!initialized || !IsInterstitialReady()) return false;
            interstitialReady = false;
            InterstitialShownEvent?.Invoke();
            InterstitialDismissedEvent?.Invoke();
            return true;
        }

        public static bool TryShowEntryInterstitial() => ShowInterstitial();
        public static void ShowInGameInterstitial() { ShowInterstitial(); }

        /// <summary>
        /// The banner is only a flag here; no banner is loaded or drawn.
        /// </summary>
        public void CreateStandardBanner() { BannerShown = true; }
        public void DestroyBanner() { BannerShown = false; }

    }

    internal static class AdNetwork
    {
        internal static Func<bool> tryShowEntry;
    }
}
