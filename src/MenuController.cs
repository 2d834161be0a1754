/*
 * Runs the menu scene: it turns UI panes on and off, keeps the Escape key matched to the screen
 * being shown, and starts a race by loading a loader scene. Each Open method shows a pane and
 * stores in backAction the method that undoes it. Each Back method restores the earlier pane and
 * sets the next backAction, so the one delegate works as a one-level navigation history. Shop, gas
 * and extra-money overlays hide paneCurrent without replacing it, and on close SetBackAction maps
 * paneCurrent back to its own back method. A repeating one-second invoke refills fuel from the
 * saved last refill time and updates the countdown texts, while a polling coroutine offers a
 * rewarded-ad slider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MIVEFEN.Localization;
using System;
using MIVEFEN.MoPubLib;

/// <summary>
/// Awake stores the live component in the static instance field, so other scripts reach its public
/// Open, popup and timer methods through MenuController.instance.
/// </summary>
public class MenuController : MonoBehaviour {
    /// <summary>
    /// Signature shared by every navigation, popup and back callback in this class; some of these
    /// delegates are combined into multicast chains.
    /// </summary>
    public delegate void EmptyDelegate();

    public static MenuController instance;

    public Camera interfaceCamera;
    public GameObject paneMainMenu;
    public GameObject panePlayerProfile;
    public GameObject paneGarage;
    public GameObject paneModeSelect;
    public GameObject paneFreeModeSelect;
    public GameObject paneStageSelect;
    public GameObject paneSceneSelect;
    public GameObject paneOptions;
    public GameObject paneLanguage;
    public GameObject paneExtraMoney;
    public GameObject paneShop;
    public GameObject paneFreeRide;
    public GameObject buttonBack;
    public GameObject buttonPlayerStats;
    public GameObject paneLoader;
    public GameObject paneGas;
    public GameObject blend;
    public GameObject buttonShop;
    public GameObject paneDaily;
    public GameObject colliderGO;
    public GameObject loadingNew;
    public GameObject upperBar;
    public GameObject specialOffer;
    public GameObject paneControllsSelect;
    public GameObject paneStageMenu;
    public GameObject popupRefillFuel;
    public GameObject sliderAdPremium;

    public BuyPopupController popupBuy;
    public TwoButtonsPopupController popupTwoButtons;
    public OneButtonPopupController popupOneButton;
    public OneButtonPopupController popupReceivedReward;
    public BuyMoneyPopupController buyMoneyPopupController;

    public TextMesh resetTime;
    public TextMesh dailyQuestTime;
    public TextMesh starterPackTime;
    public TextMesh gasTimer;
    public TextMesh fuelTimerText;
    public GasTimerSlider timerGasMainMenu;

    public GameObject languagePopup;
    /// <summary>
    /// Pane that the shop, gas and extra-money overlays hide and later re-enable, and that
    /// SetBackAction maps to a back method. Opening an overlay leaves it unchanged.
    /// </summary>
    GameObject paneCurrent;
    public GameObject PaneCurrent { get { return paneCurrent; } }
    /// <summary>
    /// Run by Back when Escape is pressed, and by UnlimitedGasBought. Each Open method, popup and
    /// Back method overwrites it.
    /// </summary>
    public EmptyDelegate backAction;

    [SerializeField] CurrencyPanel _CurrencyPanel;

    /// <summary>
    /// Static, so it keeps its value when the menu scene is reloaded. Only the first menu load
    /// after start-up shows the language popup or the daily bonus; showDaily clears it.
    /// </summary>
    static bool firstTime = true;

    /// <summary>
    /// Set by the popup Show methods and run by the button handlers below. Each one stays set until
    /// the next Show call replaces it.
    /// </summary>
    EmptyDelegate buyConfirmAction;
    EmptyDelegate buyPopupCancel;
    EmptyDelegate twoButtonsLeftAction;
    EmptyDelegate twoButtonsRightAction;
    EmptyDelegate oneButtonAction;
    /// <summary>
    /// Marks the two-button popup as the sign-in prompt, so closing it or logging in stores
    /// gpsLogin = 1 and the prompt is not shown again.
    /// </summary>
    bool gpsPopup;
    /// <summary>
    /// Set while a failed-purchase popup is open. Back then closes that popup first, because
    /// BackShop has already replaced backAction.
    /// </summary>
    bool failedPurchase;
    /// <summary>
    /// While true, CloseCollider leaves colliderGO active.
    /// </summary>
    public static bool BlockUI;
    [SerializeField] GameObject garageCamera;

    private void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            // Minutes until the reminder, at least 60. For example, CurrentFuel 5 with
            // GasTimeRegen(0) returning 30 gives 150 minutes from now.
            int waitTimeTotal = Global.CurrentFuel * TSVManager.instance.GasTimeRegen(0);
            DateTime Alarm = DateTime.Now;
            if (waitTimeTotal < 60) {
                waitTimeTotal = 60;
            }
            Alarm = Alarm.AddMinutes(waitTimeTotal);
            string notificationText = LocalizationManager.GetText("notification_gas");
            // The reminder is kept inside a daytime window. An alarm later than 21:00 today is moved
            // to 9:00 tomorrow, one earlier than 9:00 today to 9:00 today.
            DateTime DateTimeMax = DateTime.Now.Date.AddHours(21);
            DateTime DateTimeMin = DateTime.Now.Date.AddDays(1).AddHours(9);
            if (Alarm > DateTimeMax) Alarm = DateTimeMin;
            if (Alarm < DateTimeMin.AddDays(-1)) Alarm = DateTimeMin.AddDays(-1);
            Notifications.CreateNotification(Alarm, notificationText, 5);
        }
    }

    void Awake() {
        // Set in Awake so that other scripts' Start methods can already use it. Ads are enabled
        // again each time the menu loads.
        instance = this;
        Global.noAds = false;
    }

    IEnumerator Start() {
        TouchManager.instance.SetScreenData(interfaceCamera);

        // Copied before showDaily can clear firstTime, so the branch at the end still knows
        // whether this was the first load.
        bool firstTimePerma = MenuController.firstTime;
        TimeManager.instance.UpdateResetTime(resetTime);

        // Shows the ad slider whenever gas changes. OnDestroy removes this subscription.
        Global.eGasSet += ShowFreePremiumSlider;

        // Later steps read ad rotation values from TSVManager, so nothing below runs until ad
        // management is ready.
        while (!TSVManager.instance.IsAdManagementReady) {
            yield return null;
        }

        // On the first load any pending open-garage or open-shop flags are dropped. The language
        // popup is shown only if the LangTut key is still 0; otherwise the daily bonus is shown,
        // which opens the main menu itself when there is nothing to claim.
        if (firstTime) {
            Global.garageFirst = false;
            Global.shopFirst = false;
            Global.shopGasFirst = false;
            while (RaterManager.instance.raterWindow.activeInHierarchy) {
                // Wait for rater to close
                yield return null;
            }
            if (PlayerPrefs.GetInt("LangTut", 0) == 0) {
                languagePopup.SetActive(true);
                PlayerPrefs.SetInt("LangTut", 1);
            }
            else showDaily();
            // Sets when the first in-game ad may appear, using the rotation start value.
            ShowResultsOrVideo.s_ShowAdGamplayCount = TSVManager.instance.IngameRotationStart;
        }

        SoundManager.instance.PlayMenuMusic();
        StartCoroutine(TryShowingSlider());
        // Starts the once-per-second fuel refill check unless fuel is unlimited.
        TimerStart();

        UpdateMoney();

        // On later loads these one-shot flags, cleared as they are used, choose the first screen:
        // garage first, then shop, then gas, else the main menu. On the first load all three were
        // cleared above, and firstTimePerma blocks the main menu so that the popup or daily pane
        // stays on screen.
        if (Global.garageFirst) {
            Global.garageFirst = false;
            OpenGarageAfterLoading();
        }
        else if (Global.shopFirst) {
            Global.shopFirst = false;
            OpenMainMenu();
            OpenShop();
        }
        else if (Global.shopGasFirst) {
            Global.shopGasFirst = false;
            OpenMainMenu();
            OpenGas();
        }
        else if (!firstTimePerma) {
            OpenMainMenu();
        }
    }

    void OnEnable() {
        ShowFreePremiumSlider();
    }

    /// <summary>
    /// Unsubscribes itself, so it runs once per subscription. It schedules the next interstitial to
    /// come IngameRotationCounter games after the current gameplay count.
    /// </summary>
    void WatchedVideo() {
        AdManager.InterstitialShownEvent -= WatchedVideo;
        ShowResultsOrVideo.s_ShowAdGamplayCount = ShowResultsOrVideo.s_GameplayCounter + TSVManager.instance.IngameRotationCounter;
    }

    void showDaily() {
        DailyBonusControllerNew daily = paneDaily.GetComponent<DailyBonusControllerNew>();
        // ShowDaily reports whether a daily reward is waiting. If none is waiting, the main menu
        // opens instead.
        bool showPane = daily.ShowDaily();
        if (showPane) {
            paneDaily.SetActive(true);
            daily.StartCheckingTime();
            blend.SetActive(true);
        }
        else {
            OpenMainMenu();
        }
        // While the daily pane is shown, Back claims the reward, so the pane cannot be skipped
        // without claiming.
        if (paneDaily.activeSelf) {
            paneCurrent = paneDaily;
            backAction = daily.ClaimReward;
        }
        firstTime = false;
    }

    void OnDestroy() {
        if (SoundManager.instance != null) SoundManager.instance.StopMenuMusic();
        // Balances the subscription made in Start, so gas events no longer call into this menu
        // after the scene is unloaded.
        Global.eGasSet -= ShowFreePremiumSlider;
    }

    void CloseCollider() {
        // Leaves the input-blocking collider in place while BlockUI is set. A later Invoke
        // scheduled from Update retries.
        if (BlockUI) {
            return;
        }
        colliderGO.SetActive(false);
    }

    void Update() {
        // While the collider is active and the loader has finished, a close is scheduled each
        // frame, 0.1 seconds later.
        if (colliderGO.activeSelf && Global.loaderDone) {
            Invoke("CloseCollider", 0.1f);
        }

        // The received-reward popup takes Escape first. The return keeps the same key press from
        // also running Back.
        if (Input.GetKeyDown(KeyCode.Escape) && popupReceivedReward.gameObject.activeSelf) {
            popupReceivedReward.gameObject.SetActive(false);
            return;
        }

        // Back is ignored while the loader pane is visible, before the loader finishes, and while
        // the menu tutorial runs.
        if (Input.GetKeyDown(KeyCode.Escape) && !paneLoader.activeSelf && Global.loaderDone && !Global.menuTutorialRunning) {
            // Back runs the current backAction, which leads back to the screen before.
            Back();
        }
        // During the menu tutorial, Escape only dismisses the language popup and opens the main
        // menu.
        if (Input.GetKeyDown(KeyCode.Escape) && languagePopup.activeSelf && Global.menuTutorialRunning) {
            languagePopup.SetActive(false);
            OpenMainMenu();
        }
    }

    void Back() {
        // Order of precedence: failed-purchase popup, then the rater window, then the stored
        // backAction, and only if that is null the fallback reset.
        if (failedPurchase) {
            CloseOneButtonPopup();
            failedPurchase = false;
        } else if (RaterManager.instance.raterWindow.activeInHierarchy) {
            RaterManager.instance.RaterController.RateLater();
        }
        else if (backAction != null) {
            backAction();
        }
        else {
            // With no back action the panes are hidden and the main menu shown.
            paneOptions.SetActive(false);
            paneGas.SetActive(false);
            paneStageMenu.SetActive(false);
            paneStageSelect.SetActive(false);

            OpenMainMenu();
        }
    }

    public void UpdateMoney() {
        _CurrencyPanel.UpdateCurrency(CurrencyPanel.CurrencyToUpdate.both);
        _CurrencyPanel.UpdateFuel();
    }

    public void OpenMainMenu() {
        // Main menu entry point used by Start, showDaily and back paths. It resets the surrounding
        // chrome and makes the exit popup the default back action.
        paneMainMenu.SetActive(true);
        paneGarage.SetActive(false);
        // Skipped when stage select or the garage opens right after, because those screens slide
        // the leaderboard out again.
        if (!Global.StageSelectFirst && !Global.garageFirst) LeaderboardUI.instance.SlideIn(1f);
        paneDaily.SetActive(false);
        blend.SetActive(false);
        loadingNew.SetActive(false);
        upperBar.SetActive(true);
        paneCurrent = paneMainMenu;
        _CurrencyPanel.Show();
        resetTime.transform.parent.gameObject.SetActive(true);
        backAction = ShowExitPopup;
        UpdateMoney();
        // Until the player signs in or dismisses the prompt once (gpsLogin = 1), every return to
        // the main menu shows the sign-in popup. That popup replaces the exit back action with
        // CloseTwoButtonPopup.
        if (!GPSManager.instance.IsLoggedIn() && PlayerPrefs.GetInt("gpsLogin", 0) == 0 && !Global.menuTutorialRunning) {
            gpsPopup = true;
            string GPSLogIn = MIVEFEN.Localization.LocalizationManager.GetText("popupTitle_LogIn");
            ShowTwoButtonsPopup(GPSLogIn, "NOT NOW", "SIGN IN", CloseTwoButtonPopup, LogToLeaderBoards, CloseTwoButtonPopup, true);
        }
        else {
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.Current);
        }
        // One-shot flag that jumps straight from the main menu to stage select.
        if (Global.StageSelectFirst) {
            Global.StageSelectFirst = false;
            OpenStageSelect();
        }
    }

    void OpenPlayerStats() {
        panePlayerProfile.SetActive(true);
        backAction = BackPlayerStats;
    }

    void BackPlayerStats() {
        panePlayerProfile.SetActive(false);
        backAction = ShowExitPopup;
    }
    void OpenLanguage() {
        paneOptions.SetActive(false);
        paneLanguage.SetActive(true);
        paneCurrent = paneLanguage;
        backAction = BackLanguage;
    }

    void BackLanguage() {
        paneOptions.SetActive(true);
        paneCurrent = paneMainMenu;
        paneLanguage.SetActive(false);
        backAction = BackOptions;
    }

    void OpenOptions() {
        paneOptions.SetActive(true);
        paneCurrent = paneOptions;
        paneMainMenu.SetActive(false);
        LeaderboardUI.instance.SlideOut(1f);
        buttonBack.SetActive(true);
        buttonPlayerStats.SetActive(false);
        upperBar.SetActive(true);
        _CurrencyPanel.Hide();
        backAction = BackOptions;
    }

    void BackOptions() {
        paneMainMenu.SetActive(true);
        LeaderboardUI.instance.SlideIn(1f);
        paneCurrent = paneMainMenu;
        paneOptions.SetActive(false);
        buttonBack.SetActive(false);
        buttonPlayerStats.SetActive(true);
        _CurrencyPanel.Show();
        upperBar.SetActive(true);
        backAction = ShowExitPopup;
    }

    public void OpenGarage() {
        // The loader pane covers the wait while the garage data loads. The coroutine is started by
        // name.
        paneLoader.SetActive(true);
        _CurrencyPanel.Hide();
        paneMainMenu.SetActive(false);
        LeaderboardUI.instance.SlideOut(0f);
        upperBar.SetActive(false);
        buttonBack.SetActive(false);
        buttonPlayerStats.SetActive(true);
        StartCoroutine("OpeningGarage");
    }

    IEnumerator OpeningGarage() {
        // Polls each frame until car data and steering data are both ready, then shows the garage.
        while (!CarsData.IsInitialized || !TSVManager.instance.IsSteeringDataReady) {
            yield return null;
        }
        OpenGarageAfterLoading();
    }

    public void OpenGarageAfterLoading() {
        paneMainMenu.SetActive(false);
        paneGarage.SetActive(true);
        paneCurrent = paneGarage;
        paneLoader.SetActive(false);
        buttonBack.SetActive(true);
        buttonPlayerStats.SetActive(false);
        _CurrencyPanel.Show();
        upperBar.SetActive(true);
        backAction = BackGarage;
    }

    void BackGarage() {
        GPSManager.instance.ResetCache();
        paneMainMenu.SetActive(true);
        LeaderboardUI.instance.SlideIn(1f);
        GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.Current);
        paneCurrent = paneMainMenu;
        paneGarage.SetActive(false);
        buttonBack.SetActive(false);
        buttonPlayerStats.SetActive(true);
        backAction = ShowExitPopup;
    }

    void OpenModeSelect() {
        paneModeSelect.SetActive(true);
        paneCurrent = paneModeSelect;
        paneGarage.SetActive(false);
        blend.SetActive(true);
        backAction = BackModeSelect;
    }

    void BackModeSelect() {
        paneGarage.SetActive(true);
        paneCurrent = paneGarage;
        paneModeSelect.SetActive(false);
        blend.SetActive(false);
        backAction = BackGarage;
    }

    public void OpenStageSelect() {
        paneMainMenu.SetActive(false);
        LeaderboardUI.instance.SlideOut(0f);
        paneStageSelect.SetActive(true);
        paneCurrent = paneStageSelect;
        paneGarage.SetActive(false);
        buttonBack.SetActive(true);
        buttonPlayerStats.SetActive(false);
        Global.isStoryMode = true;
        // backAction must not be null here, since GetInvocationList is called on it. Delegate
        // equality compares target and method, so the stage menu is shown only when the current
        // back action was set by OpenGarageFromStageSelect.
        foreach (var action in backAction.GetInvocationList()) {
            if ((EmptyDelegate)action == new EmptyDelegate(OpenStageSelectWithSideBars)) {
                paneStageMenu.GetComponent<StageMenu>().Show();
            }
        }
        // Back then runs BackStageSelect followed by StageMenu.Hide, as one multicast chain.
        backAction = BackStageSelect;
        backAction += paneStageMenu.GetComponent<StageMenu>().Hide;
    }

    public void OpenStageSelectWithSideBars() {
        OpenStageSelect();
    }

    public void BackStageSelect() {
        paneCurrent = paneGarage;
        paneGarage.SetActive(true);
        paneStageSelect.SetActive(false);
        paneModeSelect.SetActive(false);
        blend.SetActive(false);
        paneStageMenu.GetComponent<StageMenu>().Hide();
        backAction = BackGarage;
    }

    public void OpenGarageFromStageSelect() {
        // Runs the stage-select back chain to return to the garage. Back from the garage then
        // reopens stage select, and OpenStageSelect detects that delegate and shows the stage menu
        // again.
        backAction();
        backAction = OpenStageSelectWithSideBars;
    }

    void OpenFreeModeSelect() {
        paneFreeModeSelect.SetActive(true);
        paneCurrent = paneFreeModeSelect;
        paneModeSelect.SetActive(false);
        blend.SetActive(true);
        // Free mode clears the story flag that OpenStageSelect sets.
        Global.isStoryMode = false;
        backAction = BackFreeModeSelect;
    }

    void BackFreeModeSelect() {
        paneModeSelect.SetActive(true);
        paneCurrent = paneModeSelect;
        paneFreeModeSelect.SetActive(false);
        blend.SetActive(true);
        backAction = BackModeSelect;
    }

    public void OpenFreeRide() {
        paneFreeRide.SetActive(true);
        paneCurrent = paneFreeRide;
        paneFreeModeSelect.SetActive(false);
        // In free ride the back button is hidden and the player-stats button shown, as on the main
        // menu; BackShop and BackGas restore the same pair.
        buttonBack.SetActive(false);
        buttonPlayerStats.SetActive(true);
        backAction = BackFreeRide;
    }

    void BackFreeRide() {
        paneFreeModeSelect.SetActive(true);
        paneCurrent = paneFreeModeSelect;
        paneFreeRide.SetActive(false);
        buttonBack.SetActive(true);
        buttonPlayerStats.SetActive(false);
        backAction = BackFreeModeSelect;
    }

    public void OpenSceneSelectAfterFreeRide() {
        paneSceneSelect.SetActive(true);
        paneCurrent = paneSceneSelect;
        paneFreeRide.SetActive(false);
        buttonBack.SetActive(true);
        buttonPlayerStats.SetActive(false);
        backAction = BackSceneSelectAfterFreeRide;
    }

    void BackSceneSelectAfterFreeRide() {
        paneFreeRide.SetActive(true);
        paneCurrent = paneFreeRide;
        paneSceneSelect.SetActive(false);
        buttonBack.SetActive(false);
        buttonPlayerStats.SetActive(true);
        backAction = BackFreeRide;
    }

    public void OpenSceneSelect() {
        paneMainMenu.SetActive(false);
        paneSceneSelect.SetActive(true);
        paneCurrent = paneSceneSelect;
        paneFreeModeSelect.SetActive(false);
        backAction = BackSceneSelect;
    }

    public void OpenSteeringSelect() {
        paneStageSelect.SetActive(false);
        paneControllsSelect.SetActive(true);
        paneCurrent = paneControllsSelect;
        backAction = BackSteeringSelect;
    }

    void BackSteeringSelect() {
        paneControllsSelect.SetActive(false);
        paneCurrent = paneSceneSelect;
        paneStageSelect.SetActive(true);
        backAction = BackStageSelect;
    }

    public void OpenDailyQuest() {
        paneMainMenu.SetActive(false);
        LeaderboardUI.instance.SlideOut(1f);
        paneSceneSelect.SetActive(true);
        backAction = BackFromDailyQuest;
    }

    void BackFromDailyQuest() {
        paneSceneSelect.SetActive(false);
        paneMainMenu.SetActive(true);
        LeaderboardUI.instance.SlideIn(1f);
        backAction = ShowExitPopup;
    }

    void BackSceneSelect() {
        paneFreeModeSelect.SetActive(true);
        paneCurrent = paneFreeModeSelect;
        paneSceneSelect.SetActive(false);
        backAction = BackFreeModeSelect;
    }

    public void OpenShop() {
        paneShop.SetActive(true);
        // paneCurrent is hidden but not replaced, so BackShop can re-enable it. Ads are off while
        // the shop is open.
        paneCurrent.SetActive(false);
        if (paneGas.activeSelf) paneGas.SetActive(false);
        buttonBack.SetActive(true);
        buttonPlayerStats.SetActive(false);
        paneStageMenu.SetActive(false);
        Global.noAds = true;
        LeaderboardUI.instance.SlideOut(1f);
        backAction = BackShop;
    }

    public void OpenGas() {
        // With unlimited fuel the gas pane opens only if it is already visible; otherwise the shop
        // opens in its place.
        if (!Global.isUnlimited || paneGas.activeSelf) {
            paneGas.SetActive(true);
            paneCurrent.SetActive(false);
            if (paneShop.activeSelf) paneShop.SetActive(false);
            buttonBack.SetActive(true);
            buttonPlayerStats.SetActive(false);
            paneStageMenu.SetActive(false);
            Global.noAds = true;
            LeaderboardUI.instance.SlideOut(1f);
            backAction = BackGas;
        }
        else {
            OpenShop();
        }
    }

    void BackShop() {
        paneCurrent.SetActive(true);
        paneStageMenu.SetActive(true);
        paneShop.SetActive(false);
        // Only free ride and the main menu show the stats button instead of back. The main menu
        // also brings the leaderboard back in.
        if (paneCurrent == paneFreeRide) {
            buttonBack.SetActive(false);
            buttonPlayerStats.SetActive(true);
        }
        if (paneCurrent == paneMainMenu) {
            buttonBack.SetActive(false);
            buttonPlayerStats.SetActive(true);
            LeaderboardUI.instance.SlideIn(1f);
        }
        Global.noAds = false;
        // Chooses the back action from paneCurrent, because the pane under the shop may be any of
        // several screens.
        SetBackAction();
    }

    void BackGas() {
        // Mirrors BackShop for the gas pane.
        paneCurrent.SetActive(true);
        paneStageMenu.SetActive(true);
        paneGas.SetActive(false);
        if (paneCurrent == paneFreeRide) {
            buttonBack.SetActive(false);
            buttonPlayerStats.SetActive(true);
        }
        if (paneCurrent == paneMainMenu) {
            buttonBack.SetActive(false);
            buttonPlayerStats.SetActive(true);
            LeaderboardUI.instance.SlideIn(1f);
        }
        Global.noAds = false;
        SetBackAction();
    }

    void OpenExtraMoney() {
        // Overlay like the shop: paneCurrent stays set so BackExtraMoney can re-enable it.
        paneExtraMoney.SetActive(true);
        paneCurrent.SetActive(false);
        backAction = BackExtraMoney;
    }

    void BackExtraMoney() {
        paneCurrent.SetActive(true);
        paneExtraMoney.SetActive(false);
        SetBackAction();
    }

    void ShowExitPopup() {
        string popupText = "ARE YOU SURE YOU WANT TO QUIT?";
        ShowTwoButtonsPopup(popupText, "YES", "NO", CloseGame, CloseTwoButtonPopup, CloseTwoButtonPopup);
    }

    void CloseGame() {
        Application.Quit();
    }

    void SetBackAction() {
        // Maps paneCurrent to the method that leaves it. Panes not listed here, such as free ride
        // or player profile, keep whatever backAction already holds.
        if (paneCurrent == paneGarage) {
            backAction = BackGarage;
        }
        else if (paneCurrent == paneFreeModeSelect) {
            backAction = BackFreeModeSelect;
        }
        else if (paneCurrent == paneModeSelect) {
            backAction = BackModeSelect;
        }
        else if (paneCurrent == paneSceneSelect) {
            backAction = BackSceneSelect;
        }
        else if (paneCurrent == paneStageSelect) {
            backAction = BackStageSelect;
        }
        else if (paneCurrent == paneControllsSelect) {
            backAction = BackSteeringSelect;
        }
        else if (paneCurrent == paneMainMenu) {
            // Shop and gas overlay the main menu without changing paneCurrent. A popup closed over
            // them must therefore return Back to the overlay and not to the exit prompt.
            if (paneShop.activeInHierarchy) {
                backAction = BackShop;
            }
            else if (paneGas.activeInHierarchy) {
                backAction = BackGas;
            }
            else {
                backAction = ShowExitPopup;
            }
        }
        else if (paneCurrent == paneOptions) {
            backAction = BackOptions;
        }
        else if (paneCurrent == paneDaily) {
            backAction = paneDaily.GetComponent<DailyBonusControllerNew>().ClaimReward;
        }
        else if (paneCurrent == paneLanguage) {
            backAction = BackLanguage;
        }
    }

    public void ShowSteeringOrStartGame() {
        // The steering choice is shown only before the first race ever played.
        if (Global.RacesPlayed == 0) {
            OpenSteeringSelect();
        }
        else {
            StartGame();
        }
    }

    public void StartGame() {
        // Disables ads, prepares spawn and difficulty tables, and picks the scene name that the
        // loader scene will open.
        Global.noAds = true;
        TSVManager.instance.CreateSpawnCarsTable();
        TSVManager.instance.CreateDifficultyData();

        if (Global.playModeType != Global.PlayModeType.daily_race) {
            switch (Global.sceneType) {
                case Global.SceneType.suburbs:
                    Global.sceneToLoad = "Hawaii_Final";
                    break;
                case Global.SceneType.desert:
                    Global.sceneToLoad = "Desert";
                    break;
                case Global.SceneType.snow:
                    Global.sceneToLoad = "Snow_bis";
                    break;
                case Global.SceneType.night_city:
                    Global.sceneToLoad = "Hawaii_night";
                    break;
            }

        }
        else {
            // Daily races pick a random unlocked map. Indices 0 and 1 are always unlocked, so the
            // loop below always ends; 2 and 3 need their PlayerPrefs key, named after the scene
            // type, to be 1.
            bool[] unlockedMaps = { true, true, PlayerPrefs.GetInt(Global.SceneType.snow.ToString(), 0) == 1, PlayerPrefs.GetInt(Global.SceneType.night_city.ToString(), 0) == 1 };

            int mapIndex = UnityEngine.Random.Range(0, 4);
            while (!unlockedMaps[mapIndex]) {
                mapIndex = UnityEngine.Random.Range(0, 4);
            }

            // mapIndex is both cast to SceneType and switched on below; the cases give the same
            // scene names, in the same order, as the story switch above.
            Global.sceneType = (Global.SceneType)mapIndex;

            switch (mapIndex) {
                case 0:
                    Global.sceneToLoad = "Hawaii_Final";
                    break;
                case 1:
                    Global.sceneToLoad = "Desert";
                    break;
                case 2:
                    Global.sceneToLoad = "Snow_bis";
                    break;
                case 3:
                    Global.sceneToLoad = "Hawaii_night";
                    break;
            }

        }

        // Only the loader scene is loaded here. The chosen scene name is passed through
        // Global.sceneToLoad, and the async operation is kept in Global.
        Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");
        GarageController.CheckFavouriteCar();
        // Counted when the race starts, so ShowSteeringOrStartGame skips steering selection from
        // now on.
        Global.IncreaseRacesPlayed();
        buttonBack.SetActive(false);
        buttonPlayerStats.SetActive(false);
        if (paneSceneSelect != null) {
            paneSceneSelect.SetActive(false);
        }
        if (paneModeSelect != null) {
            paneModeSelect.SetActive(false);
        }
        _CurrencyPanel.Hide();
        paneLoader.SetActive(true);
    }

    /// <summary>
    /// Closing a popup hands Back to whichever screen is under it.
    /// </summary>
    public void CloseReceivedRewardPopup() {
        popupReceivedReward.gameObject.SetActive(false);
        SetBackAction();
    }

    public void CloseOneButtonPopup() {
        popupOneButton.gameObject.SetActive(false);
        SetBackAction();
    }

    public void ShowBuyMoneyPopup(int money, ShopManager.CurrencyType currency = ShopManager.CurrencyType.soft, EmptyDelegate onCancel = null) {
        Global.noAds = true;
        buyMoneyPopupController.gameObject.SetActive(true);
        buyMoneyPopupController.SetMoney(money, currency);
        // If onCancel is null, combining leaves only BuyMoneyPopupBack. Otherwise Back runs
        // onCancel and then closes the popup.
        backAction = onCancel;
        backAction += BuyMoneyPopupBack;
    }

    public void BuyMoneyPopupBack() {
        // Removes itself first so that, when SetBackAction leaves backAction unchanged for
        // unmapped panes, onCancel stays set.
        backAction -= BuyMoneyPopupBack;
        Global.noAds = false;
        buyMoneyPopupController.gameObject.SetActive(false);
        SetBackAction();
    }

    public void ShowBuyPopup(string name, int price, EmptyDelegate completeAction, EmptyDelegate cancelAction, ShopManager.CurrencyType currencyType = ShopManager.CurrencyType.soft) {
        popupBuy.gameObject.SetActive(true);
        popupBuy.SetTexts(name, price, currencyType);
        backAction = BuyPopupBack;
        // Both callbacks are kept until the next ShowBuyPopup. Either may be null.
        buyPopupCancel = cancelAction;
        buyConfirmAction = completeAction;
    }

    void BuyPopupBack() {
        if (buyPopupCancel != null) {
            buyPopupCancel();
        }
        popupBuy.gameObject.SetActive(false);
        SetBackAction();
    }

    void BuyPopupConfirm() {
        if (buyConfirmAction != null) {
            buyConfirmAction();
        }
        // Confirming also closes through BuyPopupBack, so a set cancel action runs after the
        // confirm action as well.
        BuyPopupBack();
    }

    void TwoButtonPopupRight() {
        // Runs the stored right-button action; nothing happens if none was set.
        if (twoButtonsRightAction != null) {
            twoButtonsRightAction();
        }
    }

    void TwoButtonPopupLeft() {
        if (twoButtonsLeftAction != null) {
            twoButtonsLeftAction();
        }
    }

    void OneButtonPopup() {
        // Any one-button press clears the failed-purchase state before the stored action runs.
        failedPurchase = false;
        if (oneButtonAction != null) {
            oneButtonAction();
        }
    }

    void ShowTwoButtonsPopup(string popupText, string leftButton, string rightButton, EmptyDelegate leftAction, EmptyDelegate rightAction, EmptyDelegate backAction, bool gps = false) {
        popupTwoButtons.gameObject.SetActive(true);
        popupTwoButtons.text.text = popupText;
        popupTwoButtons.left.text = leftButton;
        popupTwoButtons.right.text = rightButton;
        twoButtonsLeftAction = leftAction;
        twoButtonsRightAction = rightAction;
        // The gps flag swaps which button object the popup shows.
        popupTwoButtons.normalButton.SetActive(!gps);
        popupTwoButtons.gpsButton.SetActive(gps);
        // The parameter has the same name as the field, so this. is needed to set the field Back
        // uses.
        this.backAction = backAction;
    }

    public void ShowOneButtonPopup(string popupText, string button, EmptyDelegate buttonAction) {
        popupOneButton.gameObject.SetActive(true);
        popupOneButton.text.text = popupText;
        popupOneButton.button.text = button;
        oneButtonAction = buttonAction;
        // Back does the same as pressing the single button.
        backAction = buttonAction;
    }

    void LogToLeaderBoards() {
        // Starts sign-in, hides the popup and, for the sign-in prompt, records that it was
        // answered so OpenMainMenu does not ask again.
        GPSManager.instance.LogIn(false);
        popupTwoButtons.gameObject.SetActive(false);
        if (gpsPopup) {
            gpsPopup = false;
            PlayerPrefs.SetInt("gpsLogin", 1);
        }
    }

    void CloseTwoButtonPopup() {
        popupTwoButtons.gameObject.SetActive(false);
        SetBackAction();
        // Dismissing the sign-in prompt counts as an answer, so it is not shown again.
        if (gpsPopup) {
            gpsPopup = false;
            PlayerPrefs.SetInt("gpsLogin", 1);
        }
    }

    public void ShowFailedPurchase(string message) {
        // The popup is opened before BackShop, whose SetBackAction then sets backAction for the
        // pane underneath. The failedPurchase flag therefore makes Back close the popup first.
        instance.paneGas.SetActive(false);
        ShowOneButtonPopup(message, "BACK", CloseOneButtonPopup);
        failedPurchase = true;
        BackShop();
    }

    //STATS

    public void OpenOneWayLeaderboard() {
        // If the current week is active the cached board is shown; otherwise it is fetched first.
        // The two methods below do the same for the other leaderboard types.
        if (GPSManager.instance.IsCurrentWeekActive) {
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.OneWay);
        }
        else {
            GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.OneWay);
        }
    }

    public void OpenTwoWayLeaderboard() {
        if (GPSManager.instance.IsCurrentWeekActive) {
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.TwoWay);
        }
        else {
            GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.TwoWay);
        }
    }

    public void OpenTimeChallangeLeaderboard() {
        if (GPSManager.instance.IsCurrentWeekActive) {
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.Time);
        }
        else {
            GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.Time);
        }
    }

    public void ShowRefillFuelPopup() {
        Global.noAds = true;
        buyMoneyPopupController.gameObject.SetActive(true);
        buyMoneyPopupController.RefillGas();
        // Back closes the popup alone; closing it sets the back action of the screen beneath.
        backAction = BuyMoneyPopupBack;
    }

    void RefillTimer() {
        DateTime CurrentTime = DateTime.Now;
        // An empty value means no refill time is stored, for example after TimerStop. Refill is
        // then timed from now.
        string lastTime = PlayerPrefs.GetString("lastRefillTime", string.Empty);
        if (lastTime != string.Empty) {
            DateTime lastRefillDate;
            // If parsing fails, lastRefillDate is left as DateTime.MinValue, so the elapsed time
            // becomes very large.
            DateTime.TryParse(lastTime, out lastRefillDate);

            double diff = CurrentTime.Subtract(lastRefillDate).TotalMinutes;
            int refillTimer = TSVManager.instance.GasTimeRegen(0);
            // A refill is due once the base regen time has passed and the clock has moved forward
            // since the stored time.
            if (CurrentTime.Subtract(lastRefillDate).TotalMinutes >= refillTimer && CurrentTime > lastRefillDate) {
                int countFuel;

                // Capacity levels at or above GasUpdateCount use the last level's regen values.
                bool isUpgraded = PlayerPrefs.GetInt("fuelCapacity", 0) >= TSVManager.instance.GasUpdateCount;
                if (isUpgraded) {
                    // The elapsed minutes are truncated and then divided as integers. For example,
                    // 47.5 minutes with a 15-minute regen gives 47 / 15 = 3 refill steps.
                    countFuel = (int)diff / TSVManager.instance.GasTimeRegen(TSVManager.instance.GasUpdateCount - 1);
                }
                else {
                    countFuel = (int)diff / TSVManager.instance.GasTimeRegen(PlayerPrefs.GetInt("fuelCapacity", 0));
                }

                // Restarts the interval from now, so leftover minutes that did not make a full
                // step are not carried over.
                PlayerPrefs.SetString("lastRefillTime", CurrentTime.ToString());
                if (isUpgraded) {
                    Global.SetFuel(TSVManager.instance.GasRegen(PlayerPrefs.GetInt("fuelCapacity") - 1) * countFuel);
                }
                else {
                    Global.SetFuel(TSVManager.instance.GasRegen(PlayerPrefs.GetInt("fuelCapacity", 0)) * countFuel);
                }
                _CurrencyPanel.UpdateFuel();
            }
            else {
                // Seconds left in the current base interval. For example, a 10-minute regen with
                // 125 seconds elapsed leaves 475 seconds, which is 7 minutes 55 seconds.
                int timer = refillTimer * 60 - (int)CurrentTime.Subtract(lastRefillDate).TotalSeconds;
                int minutes = timer / 60;
                int seconds = timer % 60;
                string timerText;
                // Pads minutes and seconds below 10 with a zero, so 7 and 5 become "07:05".
                if (minutes < 10 && seconds < 10) timerText = "0" + minutes.ToString() + ":0" + seconds.ToString();
                else if (minutes < 10) timerText = "0" + minutes.ToString() + ":" + seconds.ToString();
                else if (seconds < 10) timerText = minutes.ToString() + ":0" + seconds.ToString();
                else timerText = minutes.ToString() + ":" + seconds.ToString();
                if (paneGas.activeSelf) gasTimer.text = timerText;
                fuelTimerText.text = timerText;
            }
        }
        else {
            PlayerPrefs.SetString("lastRefillTime", CurrentTime.ToString());
        }
    }

    public void TimerStart() {
        // Nothing to count with unlimited fuel. The timer widget slides in only when fuel is below
        // the maximum.
        if (Global.isUnlimited) return;
        if (Global.CurrentFuel < Global.MaxGasSize) {
            TimerSlideIn();
        }
        // Named invoke, so TimerStop can cancel it. The first check runs one second after start.
        InvokeRepeating("RefillTimer", 1f, 1f);
    }

    public void TimerStop() {
        CancelInvoke("RefillTimer");
        // Clearing the stored time makes the next RefillTimer run start a new interval from that
        // moment.
        PlayerPrefs.SetString("lastRefillTime", string.Empty);
    }
    public void TimerSlideIn() {
        timerGasMainMenu.gameObject.SetActive(true);
        timerGasMainMenu.SlideIn(1f);
    }
    public void TimerSlideOut() {
        timerGasMainMenu.SlideOut(1f);
    }

    public void UnlimitedGasBought() {
        // Leaves the screen through the current backAction, as if Escape were pressed.
        Back();
    }

    public void ShowFreePremiumSlider() {
        // Shown only while the currency panel is active and a rewarded video is loaded. It is
        // called on enable, on gas changes and every second from TryShowingSlider.
        if (!_CurrencyPanel.gameObject.activeSelf) {
            return;
        }
        if (!AdManager.IsRewardedVideoReady()) {
            return;
        }

        sliderAdPremium.SetActive(true);

        // With unlimited fuel the slider always offers hard currency. ShowAdSliderGasOrHard
        // records the offer: 0 for gas, 1 for hard.
        if (Global.isUnlimited) {
            sliderAdPremium.GetComponent<SliderAdPremium>().gas.SetActive(false);
            sliderAdPremium.GetComponent<SliderAdPremium>().hard.SetActive(true);
            sliderAdPremium.GetComponent<SliderAdPremium>().SlideIn(1f);

            Global.ShowAdSliderGasOrHard = 1;

            return;
        }

        // Gas is offered when the gas bonus for the current fuel is nonzero; otherwise hard
        // currency is offered if its bonus is nonzero. If both are zero the slider is activated
        // but not slid in.
        if (TSVManager.instance.BonusGas(Global.CurrentFuel) != 0) {
            sliderAdPremium.SetActive(true);
            sliderAdPremium.GetComponent<SliderAdPremium>().hard.SetActive(false);
            sliderAdPremium.GetComponent<SliderAdPremium>().gas.SetActive(true);
            sliderAdPremium.GetComponent<SliderAdPremium>().SlideIn(1f);

            Global.ShowAdSliderGasOrHard = 0;
        }
        else if (TSVManager.instance.BonusHard(Global.CurrentFuel) != 0) {
            sliderAdPremium.GetComponent<SliderAdPremium>().gas.SetActive(false);
            sliderAdPremium.GetComponent<SliderAdPremium>().hard.SetActive(true);
            sliderAdPremium.GetComponent<SliderAdPremium>().SlideIn(1f);

            Global.ShowAdSliderGasOrHard = 1;
        }
    }

    IEnumerator TryShowingSlider() {
        // Polls once a second while the active scene has build index 1. The loop ends once another
        // scene is active.
        while (SceneManager.GetActiveScene().buildIndex == 1) {
            ShowFreePremiumSlider();
            yield return new WaitForSeconds(1f);
        }
    }

    public void TestShowFreePremiumSlider() {
        sliderAdPremium.GetComponent<SliderAdPremium>().SlideIn(1f);
    }

    public void HideFreePremiumSlider() {
        sliderAdPremium.GetComponent<SliderAdPremium>().SlideOut(1f);
    }

    void AdSliderClicked() {
        // Ignored when no rewarded video is loaded. Otherwise the video starts and the slider is
        // hidden without animation.
        if (AdManager.IsRewardedVideoReady()) {
            AdManager.ShowRewardedVideo();
            sliderAdPremium.GetComponent<SliderAdPremium>().SlideOutImmediately();
        }
    }
}
