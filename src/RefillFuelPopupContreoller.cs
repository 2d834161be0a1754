/*
 * Offers two ways to refill fuel: pay hard currency, or watch a rewarded video. Both buttons close
 * the popup afterwards.
 */
using UnityEngine;
using MIVEFEN.MoPubLib;

public class RefillFuelPopupContreoller : MoneyPopup
{
    private ShopManager.PurchaseType purchaseType;
    private ShopManager.PurchaseType purchaseType2;

    public TextMesh price1;
    public TextMesh price2;
    public TextMesh money;
    public TextMesh reward1;
    public TextMesh reward2;

    [SerializeField]
    private FlagToggle _Flag1;
    [SerializeField]
    private FlagToggle _Flag2;
    [SerializeField]
    private SpriteRenderer[] currencySpriteRenderers;
    [SerializeField]
    private Sprite[] spritesSoft;
    [SerializeField]
    private Sprite[] spritesHard;

    public void SetMoney(int moneyCount, ShopManager.CurrencyType currency)
    {
    }

    private void Buy1st()
    {
        int fuelCapacity = PlayerPrefs.GetInt("fuelCapacity", 0);
        // The price depends on the stored fuel capacity level, which defaults to 0.
        int fuelPrice = TSVManager.instance.GasHardCost(fuelCapacity);
        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= fuelPrice)
        {
            // The tank is filled before the debit, and only the money display refresh depends on
            // DebitBalance's result.
            Global.SetFuelToFull();
            bool purchaseSucceed = ShopManager.instance.DebitBalance(fuelPrice, ShopManager.CurrencyType.hard);

            if (purchaseSucceed)
            {
                // Build index 1 is handled by MenuController's money UI and every other scene by
                // GameInterface.
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1)
                {
                    MenuController.instance.UpdateMoney();
                }
                else
                {
                    GameInterface.instance.UpdateMoney();
                }
            }

        }
        else
        {
            // Shortfall passed to the buy popup, e.g. a price of 50 with a balance of 30 gives 20.
            int missingMoney = (fuelPrice - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard));
            if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1)
            {
                MenuController.instance.ShowBuyMoneyPopup(missingMoney, ShopManager.CurrencyType.hard, null);
            }
            else
            {
                GameInterface.instance.ShowBuyHardPopup(missingMoney, ShopManager.CurrencyType.hard);
            }
        }
        gameObject.SetActive(false);
    }

    private void Buy2nd()
    {
        // The flag is set before the video is shown; if no video is ready, the popup just closes.
        Global.ShowAdSliderGasOrHard = 2;

        if (AdManagerBase<AdManager>.IsRewardedVideoReady())
        {
            AdManagerBase<AdManager>.ShowRewardedVideo();
        }

        gameObject.SetActive(false);
    }
}
