/*
 * Sells two hard-currency fuel purchases, capacity upgrades and refills, and keeps their menu
 * buttons current. The capacity level is the PlayerPrefs key "fuelCapacity", read afresh at each
 * use, and TSVManager turns it into prices and capacity amounts. Each Try method checks the
 * balance and opens either a confirm popup, whose callback does the purchase, or a popup for the
 * missing amount. The callback debits again and changes state and refreshes the buttons and money
 * display only when the debit succeeds.
 */
using UnityEngine;

public class GasController : MonoBehaviour
{
    //FIELDS: *************************************************************************************
    public GameObject buttonUnlimitedGas;
    public GameObject buttonRefillGas;
    public GameObject buttonMaxGas;
    public GameObject blendMaxGas;
    public TextMesh txtTime;

    //UNITY METHODS: ******************************************************************************
    private void Awake()
    {
        MaxGasButtonsRefresh();
        UpdateRefillPrice();
    }

    private void FixedUpdate()
    {
        // This runs each physics step, so the purchase buttons are hidden as soon as the unlimited
        // flag is set while this object is active.
        if (Global.isUnlimited)
        {
            buttonUnlimitedGas.SetActive(false);
            buttonRefillGas.SetActive(false);
            buttonMaxGas.SetActive(false);
        }

        if (PlayerPrefs.GetInt("fuelCapacity", 0) >= TSVManager.instance.GasUpdateCount)
        {
            blendMaxGas.SetActive(true);
        }
    }

    #region DL methods
    //DL METHODS: *********************************************************************************
    public void MaxGasButtonsRefresh()
    {
        // disable maxGas buttons
        if (PlayerPrefs.GetInt("fuelCapacity", 0) >= (TSVManager.instance.GasUpdateCount - 1))
        {
            // Here the blend appears one level earlier than in FixedUpdate, from level
            // GasUpdateCount - 1 (level 4 of 5, for example), and the price and capacity texts are
            // then left as they were.
            blendMaxGas.SetActive(true);
        }
        else
        {
            buttonMaxGas.GetComponent<UpgradeButton>().priceText.text = TSVManager.instance.GasCostMax(PlayerPrefs.GetInt("fuelCapacity", 0)).ToString();
            var levelMaxGasText = MIVEFEN.Localization.LocalizationManager.GetText("capacity_gas");
            // The localized template gets the GasAddCount value for the current level as its first
            // placeholder.
            levelMaxGasText = string.Format(levelMaxGasText, TSVManager.instance.GasAddCount(PlayerPrefs.GetInt("fuelCapacity", 0)));
            buttonMaxGas.GetComponent<UpgradeButton>().levelText.text = levelMaxGasText;
        }
    }

    //Max gas purchase
    void TryUpgradeCapacity()
    {
        // The upgrade is offered only below GasUpdateCount levels.
        if (PlayerPrefs.GetInt("fuelCapacity", 0) < TSVManager.instance.GasUpdateCount)
        {
            int price = TSVManager.instance.GasCostMax(PlayerPrefs.GetInt("fuelCapacity", 0));
            int currentCapacity = PlayerPrefs.GetInt("fuelCapacity", 0);
            int nextCapacity = TSVManager.instance.GasAddCount(currentCapacity);

            if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= price)
            {
                MenuController.instance.ShowBuyPopup("Upgrade gas capacity!", price, UpgradeCapacity, null, ShopManager.CurrencyType.hard);
            }
            else
            {
                // Example: a price of 30 with a balance of 12 asks for 18 more.
                int moneyNeed = price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
                MenuController.instance.ShowBuyMoneyPopup(moneyNeed, ShopManager.CurrencyType.hard, null);
            }
        }
    }

    void UpgradeCapacity()
    {
        // The price is recomputed from the stored level at confirm time rather than taken from the
        // popup, and a failed debit leaves level, fuel and buttons unchanged.
        int currentCapacity = PlayerPrefs.GetInt("fuelCapacity", 0);
        int currentGasPrice = TSVManager.instance.GasCostMax(currentCapacity);
        if (ShopManager.instance.DebitBalance(currentGasPrice, ShopManager.CurrencyType.hard))
        {
            currentCapacity++;
            PlayerPrefs.SetInt("fuelCapacity", currentCapacity);
            // A capacity upgrade also fills the tank, and the refill price is refreshed because it
            // depends on the level.
            Global.SetFuelToFull();
            MaxGasButtonsRefresh();
            UpdateRefillPrice();
            MenuController.instance.UpdateMoney();
        }
    }

    void TryRefillGas()
    {
        // A full tank gets an informational popup instead of a price.
        if (Global.CurrentFuel < Global.MaxGasSize)
        {
            int refillGasPrice = TSVManager.instance.GasHardCost(PlayerPrefs.GetInt("fuelCapacity", 0));//PRICE
            if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= refillGasPrice)
            {
                MenuController.instance.ShowBuyPopup("Do you want to refill your gas?", refillGasPrice, RefillGas, null, ShopManager.CurrencyType.hard);
            }
            else
            {
                int moneyNeed = refillGasPrice - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
                MenuController.instance.ShowBuyMoneyPopup(moneyNeed, ShopManager.CurrencyType.hard, null);
            }
        }
        else// if max gas
        {
            MenuController.instance.ShowOneButtonPopup("YOU HAVE MAXIMUM GAS!", "OK", MenuController.instance.CloseOneButtonPopup);
        }
    }

    void RefillGas()
    {
        int refillGasPrice = TSVManager.instance.GasHardCost(PlayerPrefs.GetInt("fuelCapacity", 0));//PRICE
        if(ShopManager.instance.DebitBalance(refillGasPrice, ShopManager.CurrencyType.hard))
        {
            Global.SetFuelToFull();
            MenuController.instance.UpdateMoney();
            UpdateRefillPrice();
        }
        
    }

    void UpdateRefillPrice()
    {
        buttonRefillGas.GetComponent<UpgradeButton>().priceText.text = TSVManager.instance.GasHardCost(PlayerPrefs.GetInt("fuelCapacity", 0)).ToString(); //PRICE
    }
    #endregion
}
