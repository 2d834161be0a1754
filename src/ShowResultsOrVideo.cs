/*
 * Decides which end-of-race screen to show and exposes the session game counters used to schedule
 * ads. Show checks whether a video should come first, and since CheckRacesCountAndShowVideo
 * returns false, it goes straight to ShowResults.
 */
using UnityEngine;
using MIVEFEN.MoPubLib;

public class ShowResultsOrVideo : MonoBehaviour
{
    [SerializeField]
    private ResultWindow _ResultWindow;
    [SerializeField]
    private ResultBonusWindow _ResultBonusWindow;
    [SerializeField]
    private StageSummary _StageSummary;

    /// <summary>
    /// Forwards to SessionInfo, so the count lives there rather than in this component.
    /// </summary>
    public static int s_GameplayCounter {
        get {
            return SessionInfo.GameCounter;
        }
        set {
            SessionInfo.GameCounter = value;
        }
    }

    /// <summary>
    /// Game count at which the next ad is due; ReviveWindow and WatchedVideo both move it forward.
    /// </summary>
    public static int s_ShowAdGamplayCount {
        get {
            return SessionInfo.GameCounterForAd;
        }
        set {
            SessionInfo.GameCounterForAd = value;
        }
    }

    public void Show() {
        bool needShowVideo = CheckRacesCountAndShowVideo();
        if (!needShowVideo) {
            ShowResults();
        }
    }

    private bool CheckRacesCountAndShowVideo() {
        return false;
    }

    private void WatchedVideo() {
        // Unsubscribes first so the handler runs once per shown interstitial.
        AdManagerBase<AdManager>.InterstitialShownEvent -= WatchedVideo;
        s_ShowAdGamplayCount = s_GameplayCounter + TSVManager.instance.IngameRotationCounter;
        ShowResults();
    }

    private void ShowResults() {
        // The player car is hidden before any result screen opens.
        GameController.instance.playerObj.gameObject.SetActive(false);
        if (Global.playModeType == Global.PlayModeType.daily_race) {
            _ResultBonusWindow.Show();
        }
        else if (Global.isStoryMode) {
            // Marks the tutorial as finished, which stops ReviveWindow from offering the
            // tutorial-only revive.
            PlayerPrefs.SetInt("FirstTutEnd",1);
            _StageSummary.Show();
        }
        else {
            _ResultWindow.Show();
        }
    }
}
