// The MainMenu scene (build index 1): MenuController and its panes, each with the controller that
// runs it, and the buttons that start the menu's jobs.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        static void MainMenu()
        {
            BeginScene();
            InterfaceCamera("MainCamera");
            // The board comes first, so that its Start has run when the menu's fills it.
            var leaderboard = Obj("LeaderboardUI").AddComponent<LeaderboardUI>();
            var menu = Add<MenuController>(Obj("MenuController"));
            menu.interfaceCamera = TouchManager.instance.GetComponent<Camera>();
            var social = Add<MainMenuController>(menu.gameObject);

            // Panes start hidden, as the scene keeps them; the menu opens them.
            foreach (var pane in new[] { menu.panePlayerProfile, menu.paneGarage, menu.paneModeSelect, menu.paneFreeModeSelect, menu.paneStageSelect,
                menu.paneSceneSelect, menu.paneOptions, menu.paneLanguage, menu.paneExtraMoney, menu.paneShop, menu.paneFreeRide, menu.paneLoader,
                menu.paneGas, menu.blend, menu.paneDaily, menu.loadingNew, menu.paneControllsSelect, menu.popupRefillFuel,
                menu.popupBuy.gameObject, menu.popupTwoButtons.gameObject, menu.popupOneButton.gameObject,
                menu.popupReceivedReward.gameObject, menu.buyMoneyPopupController.gameObject, menu.paneMainMenu, menu.sliderAdPremium, menu.buttonBack })
                pane.SetActive(false);

            var daily = Add<DailyBonusControllerNew>(menu.paneDaily);
            foreach (var day in daily.buttons)
            {
                for (int i = 0; i < 3; i++) day.usedObjects[i].AddComponent<UnityEngine.UI.Image>();
                day.usedObjects[3].AddComponent<UnityEngine.UI.Text>();
            }
            Set(leaderboard, "_PlayerProfile", Add<PlayerProfile>(menu.panePlayerProfile));
            Fill(leaderboard);
            foreach (var field in Get<FieldUI[]>(leaderboard, "_Fields")) field.gameObject.AddComponent<BoxCollider>();
            Button("NextLeaderboard", leaderboard.transform, GPSManager.instance, "NextLeaderboard");
            Button("PreviousLeaderboard", leaderboard.transform, GPSManager.instance, "PreviousLeaderboard");
            Button("CurrentWeek", leaderboard.transform, leaderboard, "ShowCurrentWeek");
            Button("LastWeek", leaderboard.transform, leaderboard, "ShowLastWeek");
            Button("Reconnect", Get<GameObject>(leaderboard, "_Reconnect").transform, leaderboard, "ReconnectToGPS");
            Button("Retry", Get<GameObject>(leaderboard, "_Timeout").transform, leaderboard, "Retry");
            Add<AvatarsCache>(leaderboard.gameObject);

            // The menu's popups and their buttons.
            Button("TwoButtonsLeft", menu.popupTwoButtons.transform, menu, "TwoButtonPopupLeft");
            Button("TwoButtonsRight", menu.popupTwoButtons.transform, menu, "TwoButtonPopupRight");
            Button("GpsSignIn", menu.popupTwoButtons.gpsButton.transform, menu, "TwoButtonPopupRight");
            Button("OneButtonOk", menu.popupOneButton.transform, menu, "OneButtonPopup");
            Button("RewardOk", menu.popupReceivedReward.transform, menu, "CloseReceivedRewardPopup");
            Button("BuyConfirm", menu.popupBuy.transform, menu, "BuyPopupConfirm");
            Button("BuyCancel", menu.popupBuy.transform, menu, "BuyPopupBack");

            // The main pane's buttons.
            var main = menu.paneMainMenu.transform;
            var currency = Get<CurrencyPanel>(menu, "_CurrencyPanel");
            var garageButton = Button("Garage", main, menu, "OpenGarage");
            Child<MIVEFEN.Localization.LocalizedLabel>("GarageLabel", garageButton.transform).id = "garage";
            Child<GetLocalizedString>("PlayLabel", garageButton.transform).text = LocalizedString.play;
            Button("Shop", main, menu, "OpenShop");
            Button("Gas", currency.fuelGroup.transform, menu, "OpenGas");
            Button("Options", main, menu, "OpenOptions");
            Button("PlayerStats", menu.buttonPlayerStats.transform, menu, "OpenPlayerStats");
            Button("Back", menu.buttonBack.transform, menu, "Back");
            Object.Destroy(social.twitterButton);
            social.twitterButton = Button("Twitter", main, social, "Twitter").gameObject;
            Button("Leaderboards", main, social, "LeaderBoards");
            Button("Achievements", main, social, "Achievments");
            Button("Rate", main, social, "Rate");

            // The first-launch language popup is the language pane.
            menu.languagePopup = menu.paneLanguage;
            var language = Add<LanguageChoose>(menu.paneLanguage);
            language.flags = new Sprite[language.nameLanguages.Length];
            foreach (var placeholder in language.flagPanel) Object.Destroy(placeholder.gameObject);
            language.flagPanel = new FlagPanel[language.nameLanguages.Length];
            for (int i = 0; i < language.flags.Length; i++)
            {
                language.flags[i] = BlankSprite();
                language.flagPanel[i] = Child<FlagPanel>("Flag" + language.nameLanguages[i], menu.paneLanguage.transform);
                language.flagPanel[i].controller = language;
            }
            language.currentLanguage.controller = language;

            // Each button sits under the panel that the garage shows for it: colours, decals and
            // upgrades under their tabs, the car's price under its lock.
            var garage = Add<GarageController>(menu.paneGarage);
            for (int i = 0; i < garage.colorButtons.Length; i++)
            {
                garage.colorButtons[i].name = "Color" + i;
                garage.colorButtons[i].transform.SetParent(garage.colors.transform, false);
                garage.colorButtons[i].id = i;
            }
            foreach (var (tab, name, method) in new[] { (garage.buttonColorsSelected, "TabColors", "ShowColors"),
                (garage.buttonTiresSelected, "TabDecals", "ShowDecals"), (garage.buttonUpgradeSelected, "TabUpgrade", "ShowUpgrade") })
            {
                var button = Add<Button>(tab.button);
                button.name = name;
                button.control = garage;
                button.methodName = method;
            }
            foreach (var (button, name, method) in new[] { (garage.buttonSpeedUpgrade, "UpgradeSpeed", "TryUpgradeSpeed"),
                (garage.buttonBrakeUpgrade, "UpgradeExtraTime", "TryUpgradeExtraTime"), (garage.buttonLifeUpgrade, "UpgradeLives", "TryUpgradeLives") })
            {
                button.name = name;
                button.transform.SetParent(garage.upgrade.transform, false);
                button.control = garage;
                button.methodName = method;
                // A maxed upgrade hides its price and level with its unlocked face.
                button.priceText.transform.SetParent(button.unlockObjects[0].transform, false);
                button.levelText.transform.SetParent(button.unlockObjects[0].transform, false);
            }
            var g = menu.paneGarage.transform;
            Button("NextCar", garage.buttonNext.transform, garage, "NextCar");
            Button("PreviousCar", garage.buttonPrevious.transform, garage, "PreviousCar");
            // Each price with its buy button, under the lock that an owned car hides.
            var carPriceParent = Get<Transform>(garage, "_carPriceParent");
            var carPricePremiumParent = Get<Transform>(garage, "_carPricePremiumParent");
            carPriceParent.SetParent(garage.lockedObject.transform, false);
            carPricePremiumParent.SetParent(garage.lockedObject.transform, false);
            garage.carPrice.transform.SetParent(carPriceParent, false);
            garage.carPricePremium.transform.SetParent(carPricePremiumParent, false);
            Button("BuyCar", carPriceParent, garage, "TryBuyCar");
            Button("BuyCarPremium", carPricePremiumParent, garage, "TryBuyCarPremium");
            Button("NextDecal", garage.decalsPanel.transform, garage, "NextDecal");
            Button("BuyDecal", garage.decalsPanel.transform, garage, "TryBuyingDecal");
            Button("NextDecalColor", garage.decalsPanel.transform, garage, "NextDecalColor");
            Button("GarageBuy", garage.buttonBuy.transform, garage, "TryBuyingDecalAndColor");
            Button("GaragePlay", garage.buttonPlay.transform, menu, "OpenModeSelect");
            Child<CarRotate>("CarRotate", g);

            // Modes: story opens the stage map, the others the free modes and their maps.
            // The free modes' pane shows the best scores; before the first race only one line is
            // open, the hand beside it, and the other modes are pushed back with their colliders off.
            var free = menu.paneFreeModeSelect.AddComponent<FreeModeController>();
            Button("Story", menu.paneModeSelect.transform, menu, "OpenStageSelect");
            Button("FreeModes", menu.paneModeSelect.transform, menu, "OpenFreeModeSelect");
            var locked = new System.Collections.Generic.List<Collider>();
            foreach (var mode in new[] { Global.PlayModeType.one_line, Global.PlayModeType.two_line, Global.PlayModeType.time_challenge, Global.PlayModeType.free_mode })
            {
                // The controller is set before the button is filled, so that no placeholder one runs.
                var button = Obj("Mode_" + mode, Obj("Slot_" + mode, menu.paneFreeModeSelect.transform).transform).AddComponent<ModeButton>();
                button.menuController = menu;
                button.gameModeController = free;
                button.playModeType = mode;
                MakeTouchable(button.gameObject);
                Fill(button);
                if (mode != Global.PlayModeType.one_line) locked.Add(button.GetComponent<Collider>());
            }
            Set(free, "_Buttons", locked.ToArray());
            Fill(free);
            Button("FreeRidePlay", menu.paneFreeRide.transform, menu, "OpenSceneSelectAfterFreeRide");
            var scenes = Add<SceneSelectController>(menu.paneSceneSelect);
            var maps = new[] { Global.SceneType.suburbs, Global.SceneType.desert, Global.SceneType.snow, Global.SceneType.night_city };
            foreach (var placeholder in scenes.sceneButtons) Object.Destroy(placeholder.gameObject);
            scenes.sceneButtons = new SceneButton[maps.Length];
            for (int i = 0; i < maps.Length; i++)
            {
                scenes.sceneButtons[i] = Child<SceneButton>("Map_" + maps[i], menu.paneSceneSelect.transform);
                scenes.sceneButtons[i].sceneController = scenes;
                scenes.sceneButtons[i].sceneType = maps[i];
                scenes.sceneButtons[i].price = i < 2 ? 0 : 10000 * i;
            }
            // The controls pane only leads on to the race, where the steering is chosen.
            Button("ControlsContinue", menu.paneControllsSelect.transform, menu, "StartGame");

            // The stage map: a pin a stage, and the stage menu beside it.
            var stageMenu = Add<StageMenu>(menu.paneStageMenu);
            var play = Add<Button>(stageMenu.playButton);
            play.control = stageMenu;
            play.methodName = "PlayStage";
            play.name = "PlayStage";
            // On the screen where the menu slides in beside a pin, off it while the menu is hidden.
            play.transform.localPosition = new Vector3(400, -300, 0);
            // The GARAGE / UPGRADE RECOMMENDED button above it, with its label.
            var upgradeToGarage = Add<Button>(Get<BoxCollider>(stageMenu, "_UpgradeCollider").gameObject);
            upgradeToGarage.control = stageMenu;
            upgradeToGarage.methodName = "BackToUpgrade";
            upgradeToGarage.name = "StageUpgrade";
            upgradeToGarage.GetComponent<BoxCollider>().size = new Vector3(18, 18, 1);
            upgradeToGarage.transform.localPosition = new Vector3(400, -260, 0);
            Get<TextMesh>(stageMenu, "_UpgradeText").transform.SetParent(upgradeToGarage.transform, false);
            Get<TextMesh>(stageMenu, "_FuelCost").transform.SetParent(stageMenu.fuelGroup.transform, false);
            for (int i = 0; i < 10; i++)
            {
                var pin = Child<StageController>("Stage" + (i + 1), menu.paneStageSelect.transform);
                Set(pin, "_StageID", i);
                Button("Pin" + (i + 1), pin.transform, pin, "SelectStage");
            }

            // Options and the player's profile.
            var options = menu.paneOptions.transform;
            foreach (var mode in new[] { global::Slider.SliderMode.music, global::Slider.SliderMode.sound, global::Slider.SliderMode.graphics, global::Slider.SliderMode.fx })
                OptionSlider(mode, options);
            Button("Language", options, menu, "OpenLanguage");
            Button("Profile", leaderboard.transform, leaderboard, "ShowPlayerProfile");
            // The board waits above the screen until it slides in.
            leaderboard.transform.localPosition = new Vector3(0, 800, 0);

            // Shop, gas and the buy popups.
            foreach (ShopManager.PurchaseType type in System.Enum.GetValues(typeof(ShopManager.PurchaseType)))
            {
                var button = Child<ShopButton>("Shop_" + type, menu.paneShop.transform);
                button.purchaseType = type;
                // Only the currency packs show an amount.
                if (type > ShopManager.PurchaseType.Soft3) button.purchaseText = null;
            }
            var gas = Add<GasController>(menu.paneGas);
            foreach (var (button, method) in new[] { (gas.buttonMaxGas, "TryUpgradeCapacity"), (gas.buttonRefillGas, "TryRefillGas") })
            {
                var upgrade = Add<UpgradeButton>(button);
                upgrade.control = gas;
                upgrade.methodName = method;
                button.name = method.Substring(3);
            }
            // At full capacity the blend covers the upgrade button.
            gas.blendMaxGas.SetActive(false);
            gas.blendMaxGas.transform.position = gas.buttonMaxGas.transform.position - new Vector3(0, 0, 1);
            gas.blendMaxGas.AddComponent<BoxCollider>().size = gas.buttonMaxGas.GetComponent<BoxCollider>().size;
            var unlimited = Add<ShopButton>(gas.buttonUnlimitedGas);
            unlimited.purchaseType = ShopManager.PurchaseType.Unlimited;
            unlimited.purchaseText = null;
            Add<RefillFuelPopupContreoller>(menu.popupRefillFuel);
            var buyMoney = menu.buyMoneyPopupController;
            Button("BuyMoney1", buyMoney.transform, buyMoney, "Buy1st");
            Button("BuyMoney2", buyMoney.transform, buyMoney, "Buy2nd");
            Button("BuyMoneyClose", buyMoney.transform, menu, "BuyMoneyPopupBack");

            // The starter pack, the rewarded-ad slider, the daily quest.
            // The offer rests off the right edge; showing it slides it in.
            menu.specialOffer.transform.localPosition = new Vector3(900, 0, 0);
            var pack = Add<StarterPack>(menu.specialOffer);
            var packPopup = Child<PackPopupController>("PackPopup", menu.transform, false);
            Set(packPopup, "_StarterPack", pack);
            Button("StarterPackOpen", pack.transform, packPopup, "Show").transform.localPosition = Vector3.zero;
            Button("PackBuy", packPopup.transform, packPopup, "Buy");
            Add<OfferBox>(Obj("OfferBox", main));
            Add<SliderAdPremium>(menu.sliderAdPremium);
            // The panel itself takes the tap where it slides in.
            Button("AdSlider", menu.sliderAdPremium.transform, menu, "AdSliderClicked").transform.localPosition = Vector3.zero;
            var dailyQuest = Add<DailyQuest>(Obj("DailyQuest", main));
            Button("DailyQuestPlay", Get<GameObject>(dailyQuest, "_Panel").transform, dailyQuest, "PlayDailyQuest");
            dailyQuest.DailyCountdown.transform.SetParent(Get<GameObject>(dailyQuest, "_Panel").transform, false);

            // A price shows and hides with its lock.
            foreach (var lockButton in menu.GetComponentsInChildren<LockButton>(true))
                lockButton.priceText.transform.SetParent(lockButton.lockedObject[0].transform, false);

            // The fuel label, bar and timer show only while the game has fuel.
            currency.gasBar.transform.SetParent(currency.fuelGroup.transform, false);
            Get<TextMesh>(currency, "_Fuel").transform.SetParent(currency.fuelGroup.transform, false);
            menu.fuelTimerText.transform.SetParent(menu.timerGasMainMenu.transform, false);
            menu.timerGasMainMenu.transform.SetParent(currency.fuelGroup.transform, false);

            // The stage map's background covers the mode buttons beneath; its pins, the stage menu
            // and the back button lie in front of it.
            Modal(menu.paneStageSelect, false, menu.paneStageMenu, menu.buttonBack);
            // The language pane lies over the menu too, as the first launch's popup.
            Modal(menu.paneLanguage, false, menu.buttonBack);
            // The windows over the panes, the popups last, as they open over the others.
            foreach (var window in new[] { menu.panePlayerProfile, menu.paneControllsSelect, menu.paneDaily, packPopup.gameObject,
                menu.popupRefillFuel, buyMoney.gameObject, menu.popupBuy.gameObject, menu.popupTwoButtons.gameObject,
                menu.popupReceivedReward.gameObject, menu.popupOneButton.gameObject })
                Modal(window);
        }

        // An options slider: a bar 200 wide and a handle dragged along it, each slider on a row
        // of its own.
        static global::Slider OptionSlider(global::Slider.SliderMode mode, Transform parent)
        {
            var slider = Child<global::Slider>("Slider_" + mode, parent);
            slider.sliderMode = mode;
            slider.transform.localPosition = new Vector3(0, -180 - 40 * (int)mode, 0);
            slider.sliderBar.AddComponent<SpriteRenderer>();
            slider.sliderBar.transform.localScale = new Vector3(200, 10, 1);
            Add<SliderButton>(slider.sliderButton).slider = slider;
            slider.sliderButton.transform.localPosition = Vector3.zero;
            slider.sliderButton.name = "SliderHandle_" + mode;
            return slider;
        }

        static void LoaderScene()
        {
            BeginScene();
            InterfaceCamera();
            Add<global::LoaderScene>(Obj("LoaderScene"));
        }

        static void RegisterPrefabs()
        {
            RegisterRacePrefabs();
            foreach (var name in CarNames)
            {
                Prefabs.Register("Garage/" + name, () =>
                {
                    var car = Obj(name);
                    var garageCar = Add<GarageCar>(car);
                    garageCar.renderer = car.AddComponent<MeshRenderer>();
                    foreach (var tire in garageCar.tears) tire.AddComponent<MeshRenderer>();
                    return car;
                });
            }
            for (int i = 1; i <= 4; i++)
                foreach (var side in new[] { "_L", "_R" })
                    Prefabs.Register("Garage/Wheel_" + i + side, () => { var w = Obj("Wheel"); w.AddComponent<MeshRenderer>(); return w; });
        }
    }
}
