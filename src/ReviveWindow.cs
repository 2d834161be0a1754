/*
 * Offers the player a timed choice to revive after a crash: a free tutorial revive, a paid
 * hard-currency revive, or a rewarded video. Show runs a five-step countdown scaled to the
 * requested duration, and when it expires SkipRevive opens the result window. A successful revive
 * goes through ExecuteRevive, which restores the game state and starts GameInterface's count
 * before ResetCar releases the car. Hiding the window deactivates it, which stops the countdown.
 */
using System.Collections;
using UnityEngine;
using MIVEFEN.MoPubLib;

public class ReviveWindow : MonoBehaviour {
    [SerializeField]
    private TextMesh _CounterText;
    [SerializeField]
    private TextMesh _HardPrice;
    [SerializeField]
    private GameButton _VideoRevive;
    [SerializeField]
    private GameButton _HardRevive;
    [SerializeField]
    private GameButton _TutorialRevive;
    [SerializeField]
    private Popup _Popup;

    private bool _IsCounterPaused = false;
    private float _TimeScale = 1.0f;

    /// <summary>
    /// Static flag that VideoRevive and HardRevive clear as soon as they are pressed, even when the
    /// revive does not go through.
    /// </summary>
    public static bool s_CanRevive = true;

    public void Show() {
        Show(5.0f);
    }

    public void Show(float duration) {
        // These two steps run before any early return, so they also happen when the window is
        // already open or the results are shown instead.
        GameController.instance.playerObj.carCollider.enabled = false;
        GameController.instance.carCamera.transform.parent = null;

        if (gameObject.activeInHierarchy) {
            return;
        }

        // && binds tighter than ||, so this means (story mode and stage won) or no revive left.
        if (Global.isStoryMode && GameController.instance.StageWon || !s_CanRevive) {
            GameInterface.instance.OpenResultWindow();
            return;
        }

        // The countdown always shows 5 down to 1, and this stretches each 0.1 step, e.g. duration
        // 10 gives 2, so each tick waits 0.2 s.
        _TimeScale = duration / 5.0f;

        // Until FirstTutEnd is 1, a tutorial run offers only the free revive.
        if (GameController.instance.tutorial && PlayerPrefs.GetInt("FirstTutEnd", 0) != 1) {
            _TutorialRevive.gameObject.SetActive(true);
            _HardRevive.gameObject.SetActive(false);
            _VideoRevive.gameObject.SetActive(false);
        }
        else {
            _TutorialRevive.gameObject.SetActive(false);
            _HardRevive.gameObject.SetActive(true);
            _HardPrice.gameObject.SetActive(true);
            // The video button needs a network connection and a ready video; in story mode the
            // stage must also allow video revives.
            _VideoRevive.gameObject.SetActive(
                Application.internetReachability != NetworkReachability.NotReachable && 
                AdManagerBase<AdManager>.IsRewardedVideoReady() && (!Global.isStoryMode ||
                (Global.isStoryMode && TSVManager.instance.CanVideoRevive(StageController.s_currentStageID)))
                );
        }

        gameObject.SetActive(true);
        StartCoroutine(CountDown());
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void VideoRevive() {
        Global.isNotShowingAdsRewardPopup = true;
        s_CanRevive = false;

        if (AdManagerBase<AdManager>.IsRewardedVideoReady()) {
            AdManagerBase<AdManager>.ShowRewardedVideo();
            // The handler unsubscribes itself in ReviveAfterWatched, so it fires for one shown
            // video only.
            AdManagerBase<AdManager>.RewardedVideoShownEvent += ReviveAfterWatched;
        }
    }

    public void TutorialRevieve() {
        ExecuteRevive();
    }

    public void HardRevive() {
        s_CanRevive = false;
        int hardCost = TSVManager.instance.ReviveHardCost(StageController.s_currentStageID);
        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= hardCost) {
            ShopManager.instance.DebitBalance(hardCost, ShopManager.CurrencyType.hard);
            ExecuteRevive();
        }
        else {
            // The countdown is paused while the popup is open and resumes when it closes.
            _IsCounterPaused = true;
            _Popup.Show(
                "You don't have enough currency", 
                onShow: () => {
                    _IsCounterPaused = true;
                },
                onClose: () => {
                    _IsCounterPaused = false;
                }
            );
        }
    }

    private void ReviveAfterWatched() {
        AdManagerBase<AdManager>.RewardedVideoShownEvent -= ReviveAfterWatched;
        ResultWindow.s_IsAfterVideo = true;
        // Sets the next ad to come after IngameMoveForward more games counted from now.
        ShowResultsOrVideo.s_ShowAdGamplayCount = ShowResultsOrVideo.s_GameplayCounter + TSVManager.instance.IngameMoveForward;
        ExecuteRevive();
    }

    private void ExecuteRevive() {
        GameController.instance.playerObj.gameObject.SetActive(true);
        // The remaining time comes from the stage's revive time, not from the time left at the
        // crash.
        GameController.instance.gameTime = TSVManager.instance.StageReviveTime(StageController.s_currentStageID);
        GameInterface.instance.CloseResultWindow();
        GameInterface.instance.brokenGlass.SetActive(false);
        GameController.instance.gameOver = false;
        // The game stays paused with the car resetting until GameInterface's count finishes and
        // calls ResetCar.
        GameController.instance.isPaused = true;
        GameController.instance.carResetting = true;
        GameController.instance.carCamera.speed = 0;
        GameController.instance.playerObj.isMoving = true;
        GameInterface.instance.StartCounting(ResetCar);
        // The time is clamped at 0 so a negative value is never shown.
        GameInterface.instance.timeText.text = GameInterface.ChangeFloat(Mathf.Max(0, GameController.instance.gameTime), 1) + " s";
        Hide();
    }

    private void ResetCar() {
        BayController.s_InBay = false;
        GameController.instance.isPaused = false;
        // RestartCar is called on the player object by name through Invoke with no delay.
        GameController.instance.playerObj.Invoke("RestartCar", 0);
    }

    private void SkipRevive() {
        StopCoroutine(CountDown());
        GameInterface.instance.OpenResultWindow();
        Hide();
    }

    private IEnumerator CountDown() {
        // A new countdown always starts unpaused, whatever an earlier popup left behind.
        _IsCounterPaused = false;
        float counter = 5.0f;
        while (counter > 0.0f) {
            if (_IsCounterPaused) {
                // While paused, the counter does not drop and the loop only waits one frame.
                yield return null;
                continue;
            }

            yield return new WaitForEndOfFrame();
            // Rounded to a whole number, so 4.6 shows as 5.
            _CounterText.text = counter.ToString("0");

            yield return new WaitForSeconds(_TimeScale * 0.1f);
            counter -= 0.1f;

        }
        // Reached only when the countdown expires while the window is still active.
        SkipRevive();
    }
}
