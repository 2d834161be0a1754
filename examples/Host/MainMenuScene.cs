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
            var cam = InterfaceCamera();
            var menu = Add<MenuController>(Obj("MenuController"));
            menu.interfaceCamera = cam;
            Add<MainMenuController>(menu.gameObject);

            // Panes start hidden, as the scene keeps them; the menu opens them.
            foreach (var pane in new[] { menu.panePlayerProfile, menu.paneGarage, menu.paneModeSelect, menu.paneFreeModeSelect, menu.paneStageSelect,
                menu.paneSceneSelect, menu.paneOptions, menu.paneLanguage, menu.paneExtraMoney, menu.paneShop, menu.paneFreeRide, menu.paneLoader,
                menu.paneGas, menu.blend, menu.paneDaily, menu.loadingNew, menu.paneControllsSelect, menu.paneStageMenu, menu.popupRefillFuel,
                menu.languagePopup, menu.popupBuy.gameObject, menu.popupTwoButtons.gameObject, menu.popupOneButton.gameObject,
                menu.popupReceivedReward.gameObject, menu.buyMoneyPopupController.gameObject, menu.paneMainMenu })
                pane.SetActive(false);

            var daily = Add<DailyBonusControllerNew>(menu.paneDaily);
            foreach (var day in daily.buttons)
            {
                for (int i = 0; i < 3; i++) day.usedObjects[i].AddComponent<UnityEngine.UI.Image>();
                day.usedObjects[3].AddComponent<UnityEngine.UI.Text>();
            }
            Add<GarageController>(menu.paneGarage);
            var leaderboard = Add<LeaderboardUI>(Obj("LeaderboardUI"));
            foreach (var field in Get<FieldUI[]>(leaderboard, "_Fields")) field.gameObject.AddComponent<BoxCollider>();

            // The menu's popups and their buttons.
            Button("TwoButtonsLeft", menu.popupTwoButtons.transform, menu, "TwoButtonPopupLeft");
            Button("TwoButtonsRight", menu.popupTwoButtons.transform, menu, "TwoButtonPopupRight");
            Button("OneButtonOk", menu.popupOneButton.transform, menu, "OneButtonPopup");
            Button("BuyConfirm", menu.popupBuy.transform, menu, "BuyPopupConfirm");
            Button("BuyCancel", menu.popupBuy.transform, menu, "BuyPopupBack");

            // The main pane's buttons.
            var main = menu.paneMainMenu.transform;
            Button("Play", main, menu, "OpenModeSelect");
            Button("Garage", main, menu, "OpenGarage");
            Button("Shop", main, menu, "OpenShop");
            Button("Options", main, menu, "OpenOptions");
            Button("PlayerStats", menu.buttonPlayerStats.transform, menu, "OpenPlayerStats");
            Button("Back", menu.buttonBack.transform, menu, "Back");
        }

        static void LoaderScene()
        {
            BeginScene();
            InterfaceCamera();
            Add<global::LoaderScene>(Obj("LoaderScene"));
        }

        static void Race()
        {
            BeginScene();
            InterfaceCamera();
        }

        static void RegisterPrefabs()
        {
        }
    }
}
