/*
 * Drives a two-offer popup that works in one of two modes: a currency shortfall, set up by
 * SetMoney, which shows two shop packs picked from TSVManager tables for the given currency, or a
 * gas refill, set up by RefillGas, which offers a full tank for hard currency or a rewarded video.
 * Each setup call records the mode in _isRefill and switches the visible objects through
 * SetGameObjects. The click handlers Buy1st and Buy2nd branch on that flag, so a setup call has to
 * come before a click. Every click ends by deactivating the popup's own GameObject.
 */
using UnityEngine;
using MIVEFEN.MoPubLib;
using UnityEngine.SceneManagement;

public class BuyMoneyPopupController : MoneyPopup
{
    /// <summary>
    /// Shop packs behind the first and second buttons; they are set only by SetMoney and read by
    /// the click handlers outside refill mode.
    /// </summary>
    private ShopManager.PurchaseType purchaseType;
    private ShopManager.PurchaseType purchaseType2;

    public TextMesh price1;
    public TextMesh price2;

    public TextMesh descriptionMoney1;
    public TextMesh descriptionMoney2;
    public TextMesh descriptionMoney3;

    public TextMesh reward1;
    public TextMesh reward2;

    #region FlagToggles
    [SerializeField]
    private FlagToggle _Flag1;

    [SerializeField]
    private FlagToggle _Flag2;
    #endregion

    #region Textures 
    /// <summary>
    /// Entries 0 and 1 of each sprite array go to renderers 0 and 1, so every sprite array needs at
    /// least two entries.
    /// </summary>
    [SerializeField]
    private SpriteRenderer[] currencySpriteRenderers;
    [SerializeField]
    private Sprite[] spritesSoft;
    [SerializeField]
    private Sprite[] spritesHard;

    [SerializeField]
    private Sprite[] spriteRefill;
    #endregion

    [SerializeField]
    private GameObject goRefillCurrency;
    [SerializeField]
    private GameObject goRefillGasIcon;

    [SerializeField]
    private Vector2[] _position_x;

    /// <summary>
    /// True after RefillGas and false after SetMoney; it selects which branch Buy1st and Buy2nd
    /// take.
    /// </summary>
    private bool _isRefill = false;

    public void SetMoney(int moneyCount, ShopManager.CurrencyType currency)
    {
        _isRefill = false;
        SetGameObjects(_isRefill);
        descriptionMoney1.text = "You need " + moneyCount;

        // The TSVManager slot value is cast straight to PurchaseType, so the table entries must be
        // valid values of that enum.
        int id_1 = TSVManager.instance.PopupPurchaseType(1, (int)currency);
        int id_2 = TSVManager.instance.PopupPurchaseType(2, (int)currency);

        purchaseType = (ShopManager.PurchaseType)id_1;
        purchaseType2 = (ShopManager.PurchaseType)id_2;

        reward1.text = ShopManager.instance.GetReward(purchaseType).StringAmount;
        price1.text = ShopManager.instance.GetPrice(purchaseType);
        _Flag1.SetFlag((FlagToggle.FlagType)TSVManager.instance.PopupLabelID(1, (int)currency));

        reward2.text = ShopManager.instance.GetReward(purchaseType2).StringAmount;
        price2.text = ShopManager.instance.GetPrice(purchaseType2);
        _Flag2.SetFlag((FlagToggle.FlagType)TSVManager.instance.PopupLabelID(2, (int)currency));

        if (currency == ShopManager.CurrencyType.soft)
        {
            currencySpriteRenderers[0].sprite = spritesSoft[0];
            currencySpriteRenderers[1].sprite = spritesSoft[1];
        }
        else
        {
            currencySpriteRenderers[0].sprite = spritesHard[0];
            currencySpriteRenderers[1].sprite = spritesHard[1];
        }
        SetCurrency(currency);
    }

    public void RefillGas()
    {
        _isRefill = true;
        DisableCurrency();
        SetGameObjects(_isRefill);

        reward1.text = "REFILL GAS";
        // Cost is looked up by the stored fuelCapacity level, which defaults to 0 when the key is
        // absent.
        price1.text = TSVManager.instance.GasHardCost(PlayerPrefs.GetInt("fuelCapacity", 0)).ToString();
        _Flag1.SetFlag(FlagToggle.FlagType.NONE);

        // This read passes no default, so an absent key also yields 0.
        int gasReward = TSVManager.instance.GasVideo(PlayerPrefs.GetInt("fuelCapacity"));

        reward2.text = "GET +" + gasReward.ToString();
        price2.text = "WATCH";
        _Flag2.SetFlag(FlagToggle.FlagType.NONE);

        currencySpriteRenderers[0].sprite = spriteRefill[0];
        currencySpriteRenderers[1].sprite = spriteRefill[1];
    }

    /// <summary>
    /// True shows the refill objects and the third description and hides the first two; false does
    /// the reverse.
    /// </summary>
    private void SetGameObjects(bool isTrue)
    {
        goRefillCurrency.SetActive(isTrue);
        goRefillGasIcon.SetActive(isTrue);
        descriptionMoney1.gameObject.SetActive(!isTrue);
        descriptionMoney2.gameObject.SetActive(!isTrue);
        descriptionMoney3.gameObject.SetActive(isTrue);
    }

    #region OnClick

    private void Buy1st()
    {
        if (!_isRefill)
        {
            ShopManager.instance.Buy(purchaseType);
            // controller only in the main menu
            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                MenuController.instance.BuyMoneyPopupBack();
            }
        }
        else
        {
            // This local shadows the field and holds the refill's hard-currency cost, not a pack.
            int purchaseType = TSVManager.instance.GasHardCost(PlayerPrefs.GetInt("fuelCapacity", 0));
            if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= purchaseType)
            {
                // Fuel is filled first; the money display is refreshed only when DebitBalance
                // returns true, in the menu for build index 1 and in-game otherwise.
                Global.SetFuelToFull();
                if (ShopManager.instance.DebitBalance(purchaseType, ShopManager.CurrencyType.hard))
                    if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1)
                        MenuController.instance.UpdateMoney();
                    else
                        GameInterface.instance.UpdateMoney();
            }
            else
            {
                // Shortfall example: a cost of 50 with 30 hard currency passes 20 to the buy-hard
                // popup of the current scene.
                var purchaseTypeCost = purchaseType - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1)
                {
                    MenuController.instance.ShowBuyMoneyPopup(purchaseTypeCost, ShopManager.CurrencyType.hard, null);
                }
                else
                {
                    GameInterface.instance.ShowBuyHardPopup(purchaseTypeCost, ShopManager.CurrencyType.hard);
                }
            }
            // In the main menu, closing the refill popup gives back the back action beneath.
            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                MenuController.instance.BuyMoneyPopupBack();
            }
        }
        // Reached on every path, so the popup hides even when a purchase or debit did not happen.
        gameObject.SetActive(false);
    }

    private void Buy2nd()
    {
        if (!_isRefill)
        {
            ShopManager.instance.Buy(purchaseType2);
            // controller only in the main menu
            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                MenuController.instance.BuyMoneyPopupBack();
            }
        }
        else
        {
            // The global is set to 2 before the video; when no rewarded video is ready nothing is
            // shown, yet the popup still closes.
            Global.ShowAdSliderGasOrHard = 2;
            if (AdManager.IsRewardedVideoReady())
            {
                AdManager.ShowRewardedVideo();
            }
            // In the main menu, closing the refill popup gives back the back action beneath.
            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                MenuController.instance.BuyMoneyPopupBack();
            }
        }
        gameObject.SetActive(false);
    }
    #endregion

}
