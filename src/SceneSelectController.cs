using UnityEngine;

/// <summary>
/// The map choice before a race: suburbs and desert are open, snow and night city are bought once
/// and their unlock kept under the map's name, as MenuController.StartGame reads it.
/// </summary>
public class SceneSelectController : MonoBehaviour
{
    public SceneButton[] sceneButtons;

    void OnEnable()
    {
        foreach (SceneButton button in sceneButtons)
        {
            button.SetAvailable(IsUnlocked(button.sceneType));
        }
    }

    static bool IsUnlocked(Global.SceneType sceneType)
    {
        return sceneType == Global.SceneType.suburbs || sceneType == Global.SceneType.desert || PlayerPrefs.GetInt(sceneType.ToString(), 0) == 1;
    }

    public void SelectScene(SceneButton button)
    {
        Global.sceneType = button.sceneType;
        MenuController.instance.ShowSteeringOrStartGame();
    }

    public void BuyScene(SceneButton button)
    {
        MenuController.instance.ShowBuyPopup(button.sceneType.ToString().Replace('_', ' ').ToUpper(), button.price, () =>
        {
            if (ShopManager.instance.DebitBalance(button.price, ShopManager.CurrencyType.soft))
            {
                PlayerPrefs.SetInt(button.sceneType.ToString(), 1);
                PlayerPrefs.Save();
                button.SetAvailable(true);
                MenuController.instance.UpdateMoney();
            }
            else
            {
                MenuController.instance.ShowBuyMoneyPopup(button.price, ShopManager.CurrencyType.soft);
            }
        }, null, ShopManager.CurrencyType.soft);
    }
}
