using MIVEFEN.MoPubLib;
using MIVEFEN.ProjectPluginParameters;
using UnityEngine;
using UnityEngine.SceneManagement;

//
//
public class AdManagerExample : AdManagerBase<AdManagerExample>
{
    //
    //
    static string LogTag { get { return "[AdManager]"; } }
    //
    //
    override public void Init()
    {
        // All ad unit ids come from the per-platform parameter config and are null when a key is
        // absent.
        int fsRetryCount            = 2; // Number of retries for interstitial loading
        string sdkKey               = ParameterManager.Instance.Get("ads_mopub_fs_entry"); // MoPub SDK key
        string fullscreenKey        = ParameterManager.Instance.Get("ads_mopub_fs_ingame"); // Fullscreen Ad Unit ID
        string rewarderVideoKey     = ParameterManager.Instance.Get("ads_mopub_fs_video"); // Rewarded ad Unit ID
        string bannerPhoneKey       = ParameterManager.Instance.Get("ads_mopub_banner_phone"); // Banner for iPhones Ad Unit ID
        string bannerTabletKey      = ParameterManager.Instance.Get("ads_mopub_banner_tablet"); // Banner for iPads Ad Unit ID
        bool bannerReloadsInGame    = true;     // Should banner reload when displayed in a live game? Ie. from iOnEnable() callback
        bool printDebug             = false;    // Additional debug output
        bool rewardedVideoEnabled   = true;     // Is rewarded video ads enabled at start?
        bool gdprTestMode           = false;
        //
        base.Init(
            fsRetryCount,
            sdkKey, fullscreenKey, rewarderVideoKey,
            bannerPhoneKey, bannerTabletKey,
            bannerReloadsInGame, printDebug,
            rewardedVideoEnabled, gdprTestMode
        );
        //
        ListenToRewardedVideoEvents();
        // Create a pre-loaded banner.
        CreateStandardBanner();
    }
    //
    //
    void ListenToRewardedVideoEvents()
    {
        RewardedVideoReceivedEvent		+= RewardedVideoReceived;
        RewardedVideoReceiveFailedEvent	+= RewardedVideoReceiveFailed;
        RewardedVideoDismissedEvent		+= RewardedVideoDismissed;
        RewardedVideoShownEvent			+= RewardedVideoShown;
        RewardedVideoFailedToPlayEvent	+= RewardedVideoFailedToPlay;
        NetworkStateChangedEvent		+= NetworkStateChanged;
        //
        InterstitialDismissedEvent		+= InterstitialDismissed;
    }
    //
    //
    void RewardedVideoReceived()
    {
    }
    //
    //
    void RewardedVideoReceiveFailed()
    {
        //
    }
    //
    //
    void RewardedVideoDismissed()
    {
        //
        Invoke( "RefreshRewardedVideo", 2f );
    }
    //
    //
    void RewardedVideoShown()
    {
        // leave empty for Vungle
    }
    //
    //
    void RewardedVideoFailedToPlay() { }
    //
    //
    void NetworkStateChanged( bool connectionAvailable )
    {
        if( !connectionAvailable )
        {
            // Banner is removed while offline and recreated on reconnect, except inside the game
            // scene.
            DestroyBanner();
        }
        else if( !SceneManager.GetActiveScene().name.Equals( "GameSceneExample" ) )
        {
            CreateStandardBanner();
        }
    }
    //
    //
    void RefreshRewardedVideo()
    {
    }
    //
    //
    void InterstitialDismissed()
    {
        // Interstitial dismissal also schedules a rewarded-video refresh after two seconds.
        Invoke( "RefreshRewardedVideo", 2f );
    }
    //
    //
    void ResetStateForVungle()
    {
        // Cancels any pending refresh scheduled by the dismissal handlers.
        CancelInvoke( "RefreshRewardedVideo" );
    }
}
