/*
 * Two xUnit classes, MenuTests and MenuShopTests, play the menus as a player would: Tap presses an
 * object by name, Host.Game.Back presses back, Drag moves a named handle, and Run lets play go on.
 * The bare calls come from TestGame through using static; OpenMainMenu, BootToMenu or Reset begins
 * each test, and Restart, with an optional callback that sets prefs for it, stands for the next
 * launch on the saved data. Host.Game.Tap returns whether anything was tapped and is used where a
 * tap is expected to do nothing. Asserts check MenuController panes, ShopManager balances,
 * CarsData, TSVManager tables, PlayerPrefs and the text of Host.Game.Screen.
 */
using System.Linq;
using MIVEFEN.Localization;
using MIVEFEN.Other.Info;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Evaluated on every use, so after a Restart it gives the MenuController.instance of that
        /// start rather than the earlier one.
        /// </summary>
        static MenuController Menu => MenuController.instance;



        [Fact]
        public void PrivacyPolicyShowsTheBundledTextOfflineAndClosesOnce()
        {
            Reset();
            Run(0.5f);
            var privacy = Object.FindObjectOfType<PrivacyPolicy>();
            int closed = 0;
            // Counts closings; the handler's argument is ignored, and one Back must raise the
            // event exactly once.
            PrivacyPolicy.onClosed += _ => closed++;

            privacy.Show();
            Run(1f);
            // Show hides the notice's own start button, and no other.
            Assert.False(privacy.startButton.gameObject.activeSelf);
            Assert.True(RaterManager.instance.raterWindow.transform.Find("RateHigh").gameObject.activeSelf);
            // Collects the text of every UI Text under the content; the first must open with the
            // heading and at least one more paragraph must follow.
            var paragraphs = privacy.contentRect.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).ToList();
            Assert.StartsWith("Privacy policy", paragraphs[0]);
            Assert.True(paragraphs.Count > 1);

            Host.Game.Back();
            Assert.Equal(1, closed);
            Assert.Null(Object.FindObjectOfType<PrivacyPolicy>());
            Assert.Equal(1, PlayerPrefs.GetInt("smigielko"));
            NoExceptions();
        }

        [Fact]
        public void BackKeyWalksThePanesBackAndYesOnTheExitPopupQuits()
        {
            OpenMainMenu();
            // The back button shows only on the panes that lead back.
            Assert.False(Menu.buttonBack.activeSelf);
            Tap("Options");
            Assert.Same(Menu.paneOptions, Menu.PaneCurrent);
            // The on-screen Back button, tapped by name, returns from Options just as the back key
            // does from the profile below.
            Tap("Back");
            Assert.True(Menu.paneMainMenu.activeSelf);
            Assert.False(Menu.paneOptions.activeSelf);

            Tap("PlayerStats");
            Assert.True(Menu.panePlayerProfile.activeSelf);
            Host.Game.Back();
            Assert.False(Menu.panePlayerProfile.activeSelf);

            // Back from the mode select leads to the garage, and from there to the menu.
            Tap("Garage");
            Tap("GaragePlay");
            Host.Game.Back();
            Assert.True(Menu.paneGarage.activeSelf && !Menu.paneModeSelect.activeSelf);
            Host.Game.Back();
            Assert.True(Menu.paneMainMenu.activeSelf && !Menu.paneGarage.activeSelf);

            // A pane that back led to is the one the gas pane covers and shows again.
            Tap("Garage");
            Tap("GaragePlay");
            Tap("FreeModes");
            // Back from the free modes lands on the mode select, so that is the pane the gas pane
            // must cover and then show again after its own Back.
            Host.Game.Back();
            Tap("Gas");
            Assert.False(Menu.paneModeSelect.activeSelf);
            Host.Game.Back();
            Assert.True(Menu.paneModeSelect.activeSelf && !Menu.paneFreeModeSelect.activeSelf);
            Tap("FreeModes");
            Tap("Mode_one_line");
            // This time back led to the free-mode pane, so closing the gas pane must bring that
            // one back and leave the mode select hidden.
            Host.Game.Back();
            Tap("Gas");
            Host.Game.Back();
            Assert.True(Menu.paneFreeModeSelect.activeSelf && !Menu.paneModeSelect.activeSelf);
            // After a refill from the stage's popup the first back leaves the stage map.
            Host.Game.Back();
            Tap("Story");
            Tap("Pin1");
            // From a tank of 15 (the stage test ends at 14 after a cost of 1) this leaves none, so
            // PlayStage opens the refill popup, and the 200 hard credited pays BuyMoney1's refill.
            Global.SetFuel(-15);
            ShopManager.instance.CreditBalance(200, ShopManager.CurrencyType.hard);
            Tap("PlayStage");
            Tap("BuyMoney1");
            Assert.Equal(Global.MaxGasSize, Global.CurrentFuel);
            Host.Game.Back();
            Assert.True(Menu.paneGarage.activeSelf && !Menu.paneStageSelect.activeSelf);
            // This Back leaves the garage for the main menu, where the next Back asks about
            // quitting.
            Host.Game.Back();

            // On the menu back asks whether to quit, and closes the question again.
            Host.Game.Back();
            Assert.True(Menu.popupTwoButtons.gameObject.activeSelf);
            Host.Game.Back();
            Assert.False(Menu.popupTwoButtons.gameObject.activeSelf);
            Host.Game.Back();
            Assert.True(Menu.popupTwoButtons.gameObject.activeSelf);
            Assert.Equal("ARE YOU SURE YOU WANT TO QUIT?", Menu.popupTwoButtons.text.text);
            Assert.False(Application.quitRequested);
            // The left button of the two-button popup is the yes answer that sets quitRequested.
            Tap("TwoButtonsLeft");
            Assert.True(Application.quitRequested);
            NoExceptions();
        }

        [Fact]
        public void OptionsAreSavedAndApplied()
        {
            OpenMainMenu();
            Tap("Options");
            // Keyed by slider mode; ToDictionary throws if two sliders on the pane share a mode,
            // so each mode must appear once.
            var sliders = Object.FindObjectsOfType<global::Slider>().ToDictionary(s => s.sliderMode);
            // The sources are the menu music's, then the button sound's: both at the sliders' 0.5.
            var sources = SoundManager.instance.GetComponents<AudioSource>();
            // The last argument compares to three decimal places.
            Assert.Equal(0.5f, sources[0].volume, 3);

            // Dragging the music handle to the left end and the graphics handle to the right end.
            Drag(sliders[global::Slider.SliderMode.music], -1000);
            Drag(sliders[global::Slider.SliderMode.graphics], 1000);
            Drag(sliders[global::Slider.SliderMode.fx], -1000);

            Assert.Equal(0f, PlayerPrefs.GetFloat("musicValue", 0.5f), 3);
            Assert.Equal(0f, sources[0].volume, 3);
            // The fx slider at its left end leaves the button sound at 0.5 and stores fxEnabled as
            // 0, so it turns effects off rather than lowering that source's volume.
            Assert.Equal(0.5f, sources[1].volume, 3);
            // The graphics slider's right end stores 2, which the game applies as quality level 4.
            Assert.Equal(2, PlayerPrefs.GetInt("graphics"));
            Assert.Equal(4, QualitySettings.level);
            Assert.Equal(0, PlayerPrefs.GetInt("fxEnabled", 1));
            // The next start keeps the music at the end it was left.
            Restart();
            Assert.Equal(0f, PlayerPrefs.GetFloat("musicValue", 0.5f), 3);
            NoExceptions();
        }

        /// <summary>
        /// Fails the test when Host.Game.Drag returns false for the handle's name.
        /// </summary>
        static void Drag(global::Slider slider, float dx) => Assert.True(Host.Game.Drag(slider.sliderButton.name, dx));

        [Fact]
        public void ChoosingALanguageSwitchesTheTextsRefreshesTheLabelsAndIsKeptForTheNextStart()
        {
            BootToMenu();
            // The first launch's language popup covers the menu.
            Host.Game.Tap("PlayerStats");
            Assert.False(Menu.panePlayerProfile.activeSelf);
            // Picking the British flag sets English and closes the popup, so the menu labels read
            // in English.
            Tap("FlagBritish");
            Assert.Equal("GARAGE", LocalizationManager.GetText("garage"));
            var label = GameObject.Find("GarageLabel").GetComponent<TextMesh>();
            Assert.Equal("GARAGE", label.text);
            Assert.Equal("PLAY", GameObject.Find("PlayLabel").GetComponent<TextMesh>().text);
            // Pointing the label at another id shows that switching language re-reads each
            // LocalizedLabel's id rather than keeping its old text.
            label.GetComponent<LocalizedLabel>().id = "button_buy";
            Tap("Options");
            Tap("Language");
            Tap("FlagGerman");

            Assert.Equal("de", LocalizationManager.currentLangId);
            Assert.Equal("KAUFEN", LocalizationManager.GetText("button_buy"));
            Assert.Equal("KAUFEN", label.text);
            Assert.Equal("de", PlayerPrefs.GetString("Lang"));
            // Choosing from the options' language list ends back on the main menu.
            Assert.True(Menu.paneMainMenu.activeSelf);
            NoExceptions();

            Restart();
            Assert.Equal("de", LocalizationManager.currentLangId);
            Assert.Equal("KAUFEN", LocalizationManager.GetText("button_buy"));

            // Forced English holds on the next start, and the chosen language comes back when it is lifted.
            LocalizationManager.ForceEnglish = true;
            Restart();
            Assert.Equal("BUY", LocalizationManager.GetText("button_buy"));
            LocalizationManager.ForceEnglish = false;
            // Clearing it needs no restart: the very next GetText answers in the saved German
            // again.
            Assert.Equal("KAUFEN", LocalizationManager.GetText("button_buy"));
        }

        [Fact]
        public void LocalizationFallsBackForAnUnknownLanguageAMissingIdAndABadFormat()
        {
            OpenMainMenu();
            LocalizationManager.SwitchTo("de");
            // Switching to an unsupported language falls back to English, not to the German set
            // just before.
            LocalizationManager.SwitchTo("fr");
            Assert.Equal("en", LocalizationManager.currentLangId);
            Assert.Equal("BUY", LocalizationManager.GetText("button_buy"));
            LocalizationManager.SwitchTo("xx");
            Assert.Equal("en", LocalizationManager.currentLangId);
            // An unknown id gives the "#ARGH" marker instead of throwing.
            Assert.Equal("#ARGH", LocalizationManager.GetText("no_such_id"));
            Assert.Equal("DAY 3", LocalizationManager.GetText("dailyRewards_day", "3"));
            // A text given an empty argument array, which its format cannot fill, gives "#FOARGH".
            Assert.Equal("#FOARGH", LocalizationManager.GetText("capacity_gas", new string[0]));
        }
    }
}

namespace Game.Tests
{
    public class MenuShopTests
    {
        static MenuController Menu => MenuController.instance;
        /// <summary>
        /// Read afresh on each use, as decimal balances from the ShopManager singleton.
        /// </summary>
        static decimal Soft => ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
        static decimal Hard => ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);


        [Fact]
        public void DailyBonusIsOfferedOnTheNextStartAndCreditedOnceADay()
        {
            OpenMainMenu();
            Restart();
            Assert.True(Menu.paneDaily.activeSelf);
            // The first day's button pays 500 soft currency and closes the pane, with the streak
            // count at 1.
            Tap("buttons0");
            Assert.Equal(500, Soft);
            Assert.False(Menu.paneDaily.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("dailyRewardCount"));

            // A second start on the same day offers nothing and pays nothing more.
            Restart();
            Assert.False(Menu.paneDaily.activeSelf);
            Assert.Equal(500, Soft);
            NoExceptions();
        }

        [Fact]
        public void DailyBonusStreakContinuesFromYesterdayAndRestartsAfterASkippedDay()
        {
            OpenMainMenu();
            // Yesterday's date with 3 days claimed makes this the fourth day, so buttons3 is the
            // one paid, here 5 hard currency.
            Restart(() =>
            {
                PlayerPrefs.SetString("dailyLastDate", System.DateTime.Today.AddDays(-1).ToString());
                PlayerPrefs.SetInt("dailyRewardCount", 3);
            });
            Tap("buttons3");
            Assert.Equal(5, Hard);

            // With 6 days claimed, buttons6 pays the seventh day's reward, which makes car index 2
            // owned.
            Restart(() =>
            {
                PlayerPrefs.SetString("dailyLastDate", System.DateTime.Today.AddDays(-1).ToString());
                PlayerPrefs.SetInt("dailyRewardCount", 6);
                // After a completed cycle the car is still the day's car.
                PlayerPrefs.SetInt("dailyComboCount", 1);
            });
            Tap("buttons6");
            Assert.True(CarsData.carsInfo[2].available);

            // A gap of three days breaks the streak: day one's button pays again, and the count
            // drops from 5 to 1.
            Restart(() =>
            {
                PlayerPrefs.SetString("dailyLastDate", System.DateTime.Today.AddDays(-3).ToString());
                PlayerPrefs.SetInt("dailyRewardCount", 5);
            });
            Tap("buttons0");
            Assert.Equal(500, Soft);
            Assert.Equal(1, PlayerPrefs.GetInt("dailyRewardCount"));
        }

        [Fact]
        public void DailyQuestIsLockedUntilTomorrowAfterPlaying()
        {
            OpenMainMenu();
            // Before the first race neither the panel nor its label shows.
            Assert.False(Object.FindObjectOfType<DailyQuest>().DailyCountdown.gameObject.activeInHierarchy);
            Restart(() =>
            {
                PlayerPrefs.SetInt(Global.PlayerPrefsName.racesPlayed, 1);
                // The lock is saved with the invariant culture and read back while the current
                // culture is German, whose date format differs.
                PlayerPrefs.SetString(Global.PlayerPrefsName.lockTime, System.DateTime.Today.AddDays(1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                // The phone's language changed since the lock was saved.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            });
            Tap("buttons0");
            Tap("DailyQuestPlay");
            // Restored before the asserts, so a failing assert cannot leave de-DE as the culture
            // for later tests.
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // No race load starts, since tomorrow's lock still holds.
            Assert.Null(Global.loadingOperation);
            NoExceptions();
        }

        [Fact]
        public void GarageBuysTheNextCarWithTheConfirmPopupAndKeepsIt()
        {
            OpenMainMenu();
            Tap("Garage");
            Tap("NextCar");
            // NextCar selects car 1, which the player does not own yet.
            Assert.Equal(1, GarageController.selectedCarIndex);
            Assert.False(CarsData.carsInfo[1].available);

            // Not enough money opens the buy-money popup.
            Tap("BuyCar");
            Assert.True(Menu.buyMoneyPopupController.gameObject.activeSelf);
            Tap("BuyMoneyClose");

            // 6000 against a price of 5000 leaves the 1000 checked after the purchase.
            ShopManager.instance.CreditBalance(6000, ShopManager.CurrencyType.soft);
            Assert.Contains("carPrice: 5000", Host.Game.Screen());
            Tap("BuyCar");
            Assert.True(Menu.popupBuy.gameObject.activeSelf);
            // The price is shown with a thousands separator and is read from the first TextMesh
            // whose name starts with pricesTexts.
            Assert.Equal("5,000", Menu.popupBuy.GetComponentsInChildren<TextMesh>().First(t => t.name.StartsWith("pricesTexts")).text);
            Tap("BuyConfirm");
            Assert.Equal(1000, Soft);
            Assert.True(CarsData.carsInfo[1].available);
            // CarInfo.Load reads the saved record, so this checks that the purchase was stored and
            // not only set in CarsData.
            Assert.True(CarInfo.Load(CarsData.instance.cars[1]).available);
            // An owned car shows no price.
            Assert.DoesNotContain("carPrice", Host.Game.Screen());
            NoExceptions();
        }

        [Fact]
        public void GaragePaintAndDecalAreBoughtKeptAndTheDecalColourChosen()
        {
            OpenMainMenu();
            Tap("Garage");
            // 1600 pays for the colour, 1000 leaving 600, and then the decal, 500 leaving 100.
            ShopManager.instance.CreditBalance(1600, ShopManager.CurrencyType.soft);
            // A colour is previewed by the first tap and bought by the second.
            Tap("TabColors");
            Tap("Color1");
            Assert.False(Menu.popupBuy.gameObject.activeSelf);
            // The second tap on the previewed colour opens the buy popup that BuyConfirm answers.
            Tap("Color1");
            Tap("BuyConfirm");
            Assert.Equal(600, Soft);
            Assert.Equal(1, CarInfo.Load(CarsData.instance.cars[0]).color);
            // An owned colour chosen stays when the tab is left.
            Tap("Color0");
            Tap("TabUpgrade");
            Assert.Equal(0, CarInfo.Load(CarsData.instance.cars[0]).color);
            Tap("TabColors");
            Tap("Color1");

            Tap("TabDecals");
            // The preview already sets the in-memory decal before it is bought.
            Tap("NextDecal");
            Assert.Equal(1, CarsData.carsInfo[0].decal);
            Tap("BuyDecal");
            Tap("BuyConfirm");
            Assert.Equal(100, Soft);
            Assert.True(CarInfo.Load(CarsData.instance.cars[0]).decals[1]);
            // So does an owned decal.
            Tap("NextDecal");
            Tap("NextDecal");
            Tap("TabUpgrade");
            Assert.Equal(0, CarInfo.Load(CarsData.instance.cars[0]).decal);
            Tap("TabDecals");

            // The decal colour needs no purchase: one step saves 1 straight away.
            Tap("NextDecalColor");
            Assert.Equal(1, CarInfo.Load(CarsData.instance.cars[0]).decalColor);

            // A swipe over the car turns the showcase camera.
            var showcase = GameObject.Find("CarRotate").GetComponent<CarRotate>().showcaseCamera.transform;
            var before = showcase.localRotation;
            Assert.True(Host.Game.Drag("CarRotate", -100));
            Assert.NotEqual(before, showcase.localRotation);

            // The next start shows the car in the paint bought.
            Restart();
            // buttons0 claims the daily bonus the restart offers before going on to the garage.
            Tap("buttons0");
            Tap("Garage");
            // The garage car's material colour must equal the car's paint colour 1, the one chosen
            // last.
            Assert.Equal(CarsData.instance.cars[0].paintColors[1], Object.FindObjectOfType<GarageCar>().renderer.material.GetColor("_Color"));
            NoExceptions();
        }

        [Fact]
        public void GarageUpgradesAreDebitedAndCarsMustBeBoughtInOrder()
        {
            OpenMainMenu();
            Tap("Garage");
            // 1500 pays the first speed upgrade, 1000 leaving 500.
            ShopManager.instance.CreditBalance(1500, ShopManager.CurrencyType.soft);
            Tap("UpgradeSpeed");
            Tap("BuyConfirm");
            Assert.Equal(1, CarsData.carsInfo[0].speed);
            Assert.Equal(500, Soft);
            // The power runs up to that of the last speed level.
            Assert.EndsWith("Power (120 - 165)", Object.FindObjectOfType<GarageController>().carDisplayName.text);

            // The first extra-time and life upgrades cost their price in hard currency.
            ShopManager.instance.CreditBalance(20, ShopManager.CurrencyType.hard);
            Tap("UpgradeExtraTime");
            Tap("BuyConfirm");
            Tap("UpgradeLives");
            Tap("BuyConfirm");
            Assert.Equal(1, CarsData.carsInfo[0].extraTime);
            Assert.Equal(1, CarsData.carsInfo[0].lives);
            Assert.Equal(0, Hard);

            // A maxed upgrade shows neither price nor level, after another car's too.
            var speed = Object.FindObjectOfType<GarageController>().buttonSpeedUpgrade;
            // Setting the level to the upgrade count makes speed maxed; stepping to another car
            // and back redraws the buttons from that value.
            CarsData.carsInfo[0].speed = TSVManager.instance.GetSpeedUpgradesCount(0);
            Tap("NextCar");
            Tap("PreviousCar");
            Assert.False(speed.priceText.gameObject.activeInHierarchy);
            Assert.False(speed.levelText.gameObject.activeInHierarchy);

            // The third car needs the second one first.
            Tap("NextCar");
            Tap("NextCar");
            ShopManager.instance.CreditBalance(100000, ShopManager.CurrencyType.soft);
            // Money is no object here; the one-button popup answers instead, and the car stays
            // locked.
            Tap("BuyCar");
            Assert.True(Menu.popupOneButton.gameObject.activeSelf);
            Assert.False(CarsData.carsInfo[2].available);
            NoExceptions();
        }

        [Fact]
        public void ShopShowsInventoryPricesAndAnUnpaidPurchaseCreditsNothing()
        {
            OpenMainMenu();
            Tap("Shop");
            Assert.Equal("$0.99", Host.Game.Find("Shop_Hard1").GetComponent<ShopButton>().priceText.text);
            // No purchase has been marked paid, so the store answers with the failure popup, and
            // nothing is credited.
            Tap("Shop_Hard1");
            Assert.True(Menu.popupOneButton.gameObject.activeSelf);
            Assert.Equal("PURCHASE FAILED. PLEASE TRY AGAIN.", Menu.popupOneButton.text.text);
            Assert.Equal(0, Hard);

            Tap("OneButtonOk");
            Tap("Shop");
            // Marks the following purchase as paid, so the soft pack credits TSVManager's
            // SoftAmount(3).
            Unibiller.MarkNextPurchasePaid();
            Tap("Shop_Soft1");
            Assert.Equal(TSVManager.instance.SoftAmount(3), Soft);
            NoExceptions();
        }

        [Fact]
        public void ShopAndBuyMoneyPopupRefuseToBuyOffline()
        {
            OpenMainMenu();
            Menu.ShowBuyMoneyPopup(100, ShopManager.CurrencyType.soft);
            // Half a second passes before the popup's price1 text is read.
            Run(0.5f);
            var popup = Menu.buyMoneyPopupController;
            Assert.Equal(ShopManager.instance.GetPrice(ShopManager.PurchaseType.Soft1), Host.Build.Get<TextMesh>(popup, "price1").text);

            Application.internetReachability = NetworkReachability.NotReachable;
            Unibiller.MarkNextPurchasePaid();
            // Offline, the purchase marked paid is refused with the no-connection popup and
            // credits nothing.
            Tap("BuyMoney1");
            Assert.StartsWith("NO INTERNET CONNECTION", Menu.popupOneButton.text.text);
            Assert.Equal(0, Soft);
        }

        [Fact]
        public void FuelRegeneratesByTheTableIntervalAndARefillCostsHardCurrency()
        {
            OpenMainMenu();
            Global.SetFuel(-5);
            // From 15, -5 leaves 10, and the 25 minutes since the last refill add 2 once the timer
            // runs, giving 12.
            Restart(() => PlayerPrefs.SetString("lastRefillTime", System.DateTime.Now.AddMinutes(-25).ToString()));
            Tap("buttons0");
            Run(1.5f);
            Assert.Equal(12, Global.CurrentFuel);

            ShopManager.instance.CreditBalance(15, ShopManager.CurrencyType.hard);
            Tap("Gas");
            Tap("RefillGas");
            // 15 hard minus the refill's cost leaves 5, so a full refill costs 10.
            Tap("BuyConfirm");
            Assert.Equal(Global.MaxGasSize, Global.CurrentFuel);
            Assert.Equal(5, Hard);

            // A capacity upgrade that cannot be paid opens the buy-money popup.
            Tap("UpgradeCapacity");
            Assert.True(Menu.buyMoneyPopupController.gameObject.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("fuelCapacity"));

            // At the last capacity level the upgrade is covered.
            int last = TSVManager.instance.GasUpdateCount - 1;
            Restart(() => PlayerPrefs.SetInt("fuelCapacity", last));
            Tap("Gas");
            // Tapped bare because the covered button may not be tappable.
            Host.Game.Tap("UpgradeCapacity");
            Assert.False(Menu.buyMoneyPopupController.gameObject.activeSelf);

            // With fuel switched off by the config, the menu shows no fuel.
            ConfigurationManager.Instance.configuration.fuelAvailable = false;
            Host.Game.Back();
            // The menu is reopened so it redraws without fuel; the screen dump then has neither
            // fuel entry, and there is no Gas button to tap.
            Menu.OpenMainMenu();
            Assert.DoesNotContain("_Fuel:", Host.Game.Screen());
            Assert.DoesNotContain("fuelTimerText:", Host.Game.Screen());
            Assert.False(Host.Game.Tap("Gas"));
            NoExceptions();
        }

        [Fact]
        public void UnlimitedGasStopsTheRefillTimer()
        {
            OpenMainMenu();
            Global.SetFuel(-5);
            Restart(() => PlayerPrefs.SetInt(Global.PlayerPrefsName.unlimitedGas, 1));
            // With unlimited gas saved, the menu has no RefillTimer pending, even though the tank
            // is below full.
            Assert.False(Menu.IsInvoking("RefillTimer"));
        }

        [Fact]
        public void RewardedVideoFromTheSliderAddsGasAndTellsHowMuch()
        {
            OpenMainMenu();
            Global.SetFuel(-5);
            // With no rewarded video ready, the ad slider stays hidden after the wait.
            Run(1.5f);
            Assert.False(Menu.sliderAdPremium.activeSelf);

            MIVEFEN.MoPubLib.AdManagerBase<AdManager>.MakeRewardedVideoReady();
            // Once a video is ready, the next wait is enough for the slider to show.
            Run(1.5f);
            Assert.True(Menu.sliderAdPremium.activeSelf);
            Tap("AdSlider");
            // 10 after the -5, plus the 2 gas paid, gives 12; the video is used up.
            Assert.Equal(12, Global.CurrentFuel);
            Assert.True(Menu.popupReceivedReward.gameObject.activeSelf);
            Assert.Equal("YOU RECEIVED 2 GAS", Menu.popupReceivedReward.text.text);
            Assert.False(AdManager.IsRewardedVideoReady());
            NoExceptions();
        }

        [Fact]
        public void RewardedVideoRewardShownIsTheRewardCredited()
        {
            OpenMainMenu();
            Global.SetFuel(-5);

            // Without fuel in the game the video pays hard currency for the fuel held.
            ConfigurationManager.Instance.configuration.fuelAvailable = false;
            MIVEFEN.MoPubLib.AdManagerBase<AdManager>.MakeRewardedVideoReady();
            AdManager.ShowRewardedVideo();
            // The short run lets the reward arrive before the balance is checked.
            Run(0.2f);
            // The 10 is that fuel: 15 minus 5.
            int hard = TSVManager.instance.BonusHard(10);
            Assert.Equal(hard, Hard);
            Assert.Equal("YOU RECEIVED " + hard + " GOLD", Menu.popupReceivedReward.text.text);
            Tap("RewardOk");
            Assert.False(Menu.popupReceivedReward.gameObject.activeSelf);

            // At the last capacity level the gas comes from the table, and the popup counts it.
            ConfigurationManager.Instance.configuration.fuelAvailable = true;
            // Saved as GasUpdateCount, one above the GasUpdateCount - 1 that the fuel test uses as
            // the last level.
            PlayerPrefs.SetInt("fuelCapacity", TSVManager.instance.GasUpdateCount);
            Global.SetFuel(-20);
            int before = Global.CurrentFuel;
            Global.ShowAdSliderGasOrHard = 2;
            MIVEFEN.MoPubLib.AdManagerBase<AdManager>.MakeRewardedVideoReady();
            AdManager.ShowRewardedVideo();
            Run(0.2f);
            // The popup's count must equal the fuel actually added, whatever the table gives.
            Assert.Equal("YOU RECEIVED " + (Global.CurrentFuel - before) + " GAS", Menu.popupReceivedReward.text.text);
            Assert.True(Global.CurrentFuel > before);
        }

        [Fact]
        public void StarterPackIsOfferedWithItsCountdownAndBuyingItAnswersUnpaid()
        {
            OpenMainMenu();
            Assert.Equal(1, StarterPack.CurrentPack.ID);
            var timer = Host.Build.Get<TextMesh>(Menu.specialOffer.GetComponent<StarterPack>(), "_Timer");
            // The countdown starts at 47:59, so the first pack is offered for 48 hours.
            Assert.StartsWith("47:59:", timer.text);

            Tap("StarterPackOpen");
            Tap("PackBuy");
            Assert.False(CarsData.carsInfo[1].available);
            // Unpaid, the pack gives neither its car nor its money.
            Assert.Equal(0, Soft);

            Tap("OneButtonOk");
            Unibiller.MarkNextPurchasePaid();
            Tap("StarterPackOpen");
            Tap("PackBuy");
            Assert.True(CarsData.carsInfo[1].available);
            Assert.Equal(5000, Soft);
            // After a paid buy, the car and 5000 soft arrive, and pack 2 is saved as the next to
            // show.
            Assert.Equal(2, PlayerPrefs.GetInt("shownPackId"));
            NoExceptions();
        }

        [Fact]
        public void StarterPackSkipsOwnedCarsAndOffersThatRanOut()
        {
            OpenMainMenu();
            Assert.Equal(1, TSVManager.instance.GetAvailablePack().ID);
            // A first pack started 49 hours ago has run out, so pack 2 is offered with a fresh
            // window ending more than 47 hours away.
            PlayerPrefs.SetString("packStart1", System.DateTime.Now.AddHours(-49).ToString("o"));
            Assert.Equal(2, TSVManager.instance.GetAvailablePack().ID);
            Assert.True(TSVManager.StarterPack.HideDate > System.DateTime.Now.AddHours(47));

            // Owning car 2 also skips pack 2, which leaves none.
            CarsData.carsInfo[2].available = true;
            Assert.Null(TSVManager.instance.GetAvailablePack());

            // With none left, the next start offers nothing to open.
            CarsData.carsInfo[2].Save();
            Restart();
            Assert.False(Host.Game.Tap("StarterPackOpen"));
        }

        /// <summary>
        /// Main menu, then garage, then its play button, ending on the mode select.
        /// </summary>
        static void OpenModes()
        {
            OpenMainMenu();
            Tap("Garage");
            Tap("GaragePlay");
        }

        [Fact]
        public void StageMapShowsTheStageAndPlayingItCostsFuelAndStartsTheRace()
        {
            OpenModes();
            Tap("Story");
            Assert.True(Menu.paneStageSelect.activeSelf);
            // The map covers the mode buttons; a pin shows three stars.
            Host.Game.Tap("FreeModes");
            Assert.False(Menu.paneFreeModeSelect.activeSelf);
            var stars = Host.Build.Get<StarsController>(Host.Game.Find("Stage1").GetComponent<StageController>(), "_StarsController");
            Assert.Equal(3, Host.Build.Get<SpriteRenderer[]>(stars, "_Stars").Length);
            // The stage menu with its play button slides in only beside a chosen pin.
            Assert.False(Host.Game.Tap("PlayStage"));
            Assert.Equal(0, Host.Game.Find("Stage1").GetComponent<StageController>().Stars);
            Assert.Equal(-1, Host.Game.Find("Stage2").GetComponent<StageController>().Stars);

            // The stage menu shows the time with the car's extra-time upgrade.
            CarsData.carsInfo[0].extraTime = 1;
            Tap("Pin1");
            var stageMenu = Menu.paneStageMenu.GetComponent<StageMenu>();
            Assert.Equal("66", Host.Build.Get<TextMesh>(stageMenu, "_StageTime").text);
            Assert.Equal("1", Host.Build.Get<TextMesh>(stageMenu, "_FuelCost").text);
            Assert.Equal("Overtake\nMission: 5", Host.Build.Get<TextMesh>(stageMenu, "_NearMisses").text);
            Assert.Equal("400", Host.Build.Get<UnityEngine.UI.Text>(Host.Build.Get<StageMenuBottom>(stageMenu, "_stageBottom"), "_3StarsReward").text);

            Tap("PlayStage");
            // 15 minus the stage's fuel cost of 1 leaves 14.
            Assert.Equal(14, Global.CurrentFuel);
            Assert.True(Global.isStoryMode);
            Assert.Equal("Hawaii_Final", Global.sceneToLoad);
            Assert.NotNull(Global.loadingOperation);
            NoExceptions();
        }

        [Fact]
        public void StageWithoutEnoughFuelOpensTheRefillPopup()
        {
            OpenModes();
            // 15 minus 15 leaves no fuel for the stage's cost, so PlayStage opens the refill popup
            // and no load starts.
            Global.SetFuel(-15);
            Tap("Story");
            Tap("Pin1");
            Tap("PlayStage");
            Assert.True(Menu.buyMoneyPopupController.gameObject.activeSelf);
            Assert.Equal("REFILL GAS", Menu.buyMoneyPopupController.reward1.text);
            Assert.Null(Global.loadingOperation);
            // Back closes the popup alone; the stage menu's upgrade button leads to the garage.
            Host.Game.Back();
            Assert.False(Menu.buyMoneyPopupController.gameObject.activeSelf);
            Assert.True(Menu.paneStageSelect.activeSelf);
            Tap("StageUpgrade");
            Assert.True(Menu.paneGarage.activeSelf && !Menu.paneStageSelect.activeSelf);
        }

        [Fact]
        public void FreeModeMapIsBoughtOnceAndTheFirstRaceGoesThroughTheControls()
        {
            OpenModes();
            Tap("FreeModes");
            // Before the first race only one line can be chosen.
            Tap("Mode_two_line");
            Assert.True(Menu.paneFreeModeSelect.activeSelf);
            Tap("Mode_one_line");
            Assert.Equal(Global.PlayModeType.one_line, Global.playModeType);
            Assert.False(Global.isStoryMode);

            // 25000 less the map's 20000 leaves the 5000 checked below; the map is then saved as 1
            // under "snow" and its price hidden.
            ShopManager.instance.CreditBalance(25000, ShopManager.CurrencyType.soft);
            Tap("Map_snow");
            Assert.True(Menu.popupBuy.gameObject.activeSelf);
            Tap("BuyConfirm");
            Assert.Equal(5000, Soft);
            Assert.Equal(1, PlayerPrefs.GetInt("snow"));
            Assert.False(Host.Game.Find("Map_snow").GetComponent<SceneButton>().priceText.gameObject.activeInHierarchy);

            // A bought map opens the controls pane; continuing sets the scene and counts the first
            // race.
            Tap("Map_snow");
            Assert.True(Menu.paneControllsSelect.activeSelf);
            Tap("ControlsContinue");
            Assert.Equal("Snow_bis", Global.sceneToLoad);
            Assert.Equal(1, Global.RacesPlayed);
            NoExceptions();
        }

        [Fact]
        public void LockedMapWithoutMoneyOpensTheBuyMoneyPopupAndTheFreeModesShowTheBestScores()
        {
            Reset();
            // The prefs are set before the first Run, so the boot reads a best time of 1234 and
            // one race played.
            PlayerPrefs.SetInt("scoreTime", 1234);
            PlayerPrefs.SetInt(Global.PlayerPrefsName.racesPlayed, 1);
            Host.Game.Run(1f);
            Host.Game.Back();
            Host.Game.RunUntilMenu();
            // The British flag closes the language popup that still covers the menu.
            Tap("FlagBritish");
            Tap("Garage");
            Tap("GaragePlay");
            Tap("FreeModes");
            Assert.Equal("1234", Menu.paneFreeModeSelect.GetComponent<FreeModeController>().timeScoreText.text);
            // Exactly one FreeModeController exists, so the score read belongs to the pane shown.
            Assert.Single(Object.FindObjectsOfType<FreeModeController>());
            Tap("Mode_free_mode");
            Assert.True(Menu.paneFreeRide.activeSelf);

            Tap("FreeRidePlay");
            Tap("Map_night_city");
            // No money was credited, so confirming the night city map opens the buy-money popup,
            // and nothing is saved as bought.
            Tap("BuyConfirm");
            Assert.True(Menu.buyMoneyPopupController.gameObject.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("night_city"));
        }
    }
}
