/*
 * A persistent singleton shop built on Unibill. Start subscribes the billing handlers and
 * initialises Unibill. Once billing is ready, the item handles are looked up by id, and on the
 * first session earlier purchases are restored. Buy records the reward for the chosen product in
 * _Reward before starting the purchase. When the purchase completes, one-off products set
 * PlayerPrefs flags and currency packs credit that stored reward. Soft and hard balances live in
 * Unibill's "Money" and "Premium" currencies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    public static ShopManager instance;
    /// <summary>
    /// These stay null until HandleonBillerReady runs. Until then, Buy passes null items and
    /// GetPrice(PurchaseType) returns "error".
    /// </summary>
    PurchasableItem purchaseHard1,
                    purchaseHard2,
                    purchaseHard3,
                    purchaseSoft1,
                    purchaseSoft2,
                    purchaseSoft3,
                    purchaseNoAds,
                    purchaseDoubleMoney,
                    purchaseDoubleMoneyNoAds,
                    purchaseUnlimited;


    /// <summary>
    /// An amount and a currency fixed at construction.
    /// </summary>
    public class PurchaseReward
    {
        private int _Amount;
        private CurrencyType _Type;

        public PurchaseReward(int amount, CurrencyType type)
        {
            _Amount = amount;
            _Type = type;
        }

        public string StringAmount
        {
            get
            {
                // "N0" formats with the current culture's group separators and no decimals, so
                // 12500 becomes "12,500" under en-US.
                return _Amount.ToString("N0");
            }
        }
        public int Amount
        {
            get { return _Amount; }
        }
        public CurrencyType Currency
        {
            get { return _Type; }
        }



    }
    /// <summary>
    /// The reward of the most recent Buy call. It is null for one-off products, and it is read when
    /// any other purchase completes.
    /// </summary>
    private PurchaseReward _Reward;

    /// <summary>
    /// The names double as Unibill item ids. The Unlimited purchase passes its ToString() directly.
    /// </summary>
    public enum PurchaseType
    {
        Hard1, Hard2, Hard3,
        Soft1, Soft2, Soft3,
        NoAds, DoubleMoney, DoubleMoneyNoAds, Unlimited
    }

    /// <summary>
    /// The numeric order matters because CurrencyIcon casts the value to an index: soft is 0 and
    /// hard is 1.
    /// </summary>
    public enum CurrencyType
    {
        soft, hard
    }

    [SerializeField]
    private Sprite[] _CurrencyIcons;

    /// <summary>
    /// Called only after the DoubleMoneyNoAds purchase completes.
    /// </summary>
    public System.Action succesAction;

    void Awake()
    {
        // A later copy, for example one from a reloaded scene, destroys itself so the first shop
        // keeps its Unibill subscriptions.
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        // The handlers are attached before Initialise so the ready event is not missed.
        Unibiller.onBillerReady += HandleonBillerReady;
        Unibiller.onPurchaseCompleteEvent += HandleonPurchaseComplete;
        Unibiller.onPurchaseFailed += HandleonPurchaseFailed1;
        Unibiller.onTransactionsRestored += HandleonTransactionsRestored;
        Unibiller.Initialise();
    }

    private void HandleonPurchaseFailed1(Unibill.PurchaseFailedEvent obj)
    {
        // With no menu in the current scene, the failure passes silently.
        if (MenuController.instance == null) { return; }

        MenuController.instance.ShowFailedPurchase("PURCHASE FAILED. PLEASE TRY AGAIN.");
    }

    /// <summary>
    /// Each id is looked up once and cached for Buy, GetPrice and the completion handler.
    /// </summary>
    private void HandleonBillerReady(UnibillState obj)
    {
        purchaseHard1 = Unibiller.GetPurchasableItemById("Hard1");
        purchaseHard2 = Unibiller.GetPurchasableItemById("Hard2");
        purchaseHard3 = Unibiller.GetPurchasableItemById("Hard3");

        purchaseSoft1 = Unibiller.GetPurchasableItemById("Soft1");
        purchaseSoft2 = Unibiller.GetPurchasableItemById("Soft2");
        purchaseSoft3 = Unibiller.GetPurchasableItemById("Soft3");

        purchaseNoAds = Unibiller.GetPurchasableItemById("NoAds");
        purchaseDoubleMoney = Unibiller.GetPurchasableItemById("DoubleMoney");
        purchaseDoubleMoneyNoAds = Unibiller.GetPurchasableItemById("DoubleMoneyNoAds");

        purchaseUnlimited = Unibiller.GetPurchasableItemById("Unlimited");

        // Restoring runs only when the session count is exactly 1. The coroutine is started by
        // name, so only a string-based StopCoroutine can stop it.
        if (Global.SessionsCount == 1) { StartCoroutine("RestorePurchases"); }
    }

    private void HandleonTransactionsRestored(bool obj)
    {
    }

    void HandleonPurchaseComplete(Unibill.PurchaseEvent obj)
    {
        // The one-off products are tested first, and a match on any of them skips the currency
        // credit below.
        if (obj.PurchasedItem == purchaseNoAds)
            PlayerPrefs.SetInt("noAds", 1);
        else if (obj.PurchasedItem == purchaseDoubleMoney)
            PlayerPrefs.SetInt("doubleMoney", 1);
        else if (obj.PurchasedItem == purchaseDoubleMoneyNoAds)
        {
            PlayerPrefs.SetInt("doubleMoneyNoAds", 1);

            // The flag is saved before succesAction so the callback sees it persisted.
            PlayerPrefs.Save();
            if (succesAction != null)
                succesAction();
        }
        else if (obj.PurchasedItem == purchaseUnlimited)
        {
            PlayerPrefs.SetInt("unlimitedGas", 1);
            MenuController.instance.TimerSlideOut();
            MenuController.instance.UnlimitedGasBought();
        }
        else if (_Reward != null)
            CreditBalance(_Reward.Amount, _Reward.Currency);

        PlayerPrefs.Save();

        // The menu's money display takes priority. Otherwise the in-game interface is refreshed,
        // if it exists.
        if (MenuController.instance != null)
        {
            MenuController.instance.UpdateMoney();

        }
        else if (GameInterface.instance != null)
        {
            GameInterface.instance.UpdateMoney();
        }
    }

    void HandleonPurchaseCancelled(PurchasableItem obj)
    {

    }

    public void Buy(PurchaseType type)
    {
        // Without a connection, the purchase is refused before _Reward changes, and the gas panel
        // is closed.
        if (!AdManager.IsConnected())
        {
            MenuController.instance.ShowFailedPurchase("NO INTERNET CONNECTION!\nCHECK YOUR SETTINGS\nAND TRY AGAIN LATER");
            MenuController.instance.paneGas.SetActive(false);
            return;
        }

        // This is set before the purchase starts because completion is reported later through
        // HandleonPurchaseComplete.
        _Reward = GetReward(type);

        switch (type)
        {
            case PurchaseType.Soft1: Unibiller.initiatePurchase(purchaseSoft1); break;
            case PurchaseType.Soft2: Unibiller.initiatePurchase(purchaseSoft2); break;
            case PurchaseType.Soft3: Unibiller.initiatePurchase(purchaseSoft3); break;

            case PurchaseType.Hard1: Unibiller.initiatePurchase(purchaseHard1); break;
            case PurchaseType.Hard2: Unibiller.initiatePurchase(purchaseHard2); break;
            case PurchaseType.Hard3: Unibiller.initiatePurchase(purchaseHard3); break;

            case PurchaseType.NoAds: Unibiller.initiatePurchase(purchaseNoAds); break;
            case PurchaseType.DoubleMoney: Unibiller.initiatePurchase(purchaseDoubleMoney); break;
            case PurchaseType.DoubleMoneyNoAds: Unibiller.initiatePurchase(purchaseDoubleMoneyNoAds); break;

            case PurchaseType.Unlimited: Unibiller.initiatePurchase(PurchaseType.Unlimited.ToString()); break;
        }
    }

    public string GetPrice(string IAPID)
    {
        // Looks the id up afresh on every call instead of using the cached fields. An unknown id
        // yields an empty string.
        PurchasableItem purchaseItem = Unibiller.GetPurchasableItemById(IAPID);

        if (purchaseItem != null)
            return purchaseItem.localizedPriceString;

        return string.Empty;
    }

    public string GetPrice(PurchaseType type)
    {
        switch (type)
        {
            case PurchaseType.Hard1: return purchaseHard1 == null ? "error" : purchaseHard1.localizedPriceString;
            case PurchaseType.Hard2: return purchaseHard2 == null ? "error" : purchaseHard2.localizedPriceString;
            case PurchaseType.Hard3: return purchaseHard3 == null ? "error" : purchaseHard3.localizedPriceString;

            case PurchaseType.Soft1: return purchaseSoft1 == null ? "error" : purchaseSoft1.localizedPriceString;
            case PurchaseType.Soft2: return purchaseSoft2 == null ? "error" : purchaseSoft2.localizedPriceString;
            case PurchaseType.Soft3: return purchaseSoft3 == null ? "error" : purchaseSoft3.localizedPriceString;

            case PurchaseType.NoAds: return purchaseNoAds == null ? "error" : purchaseNoAds.localizedPriceString;
            case PurchaseType.DoubleMoney: return purchaseDoubleMoney == null ? "error" : purchaseDoubleMoney.localizedPriceString;
            case PurchaseType.DoubleMoneyNoAds: return purchaseDoubleMoneyNoAds == null ? "error" : purchaseDoubleMoneyNoAds.localizedPriceString;
            case PurchaseType.Unlimited: return purchaseUnlimited == null ? "error" : purchaseUnlimited.localizedPriceString;

            // Reached only by values outside the declared enum members.
            default:
                return string.Empty;
        }
    }

    public PurchaseReward GetReward(PurchaseType type)
    {
        switch (type)
        {
            // Hard packs read rows 0–2 of HardAmount, while soft packs read rows 3–5 of
            // SoftAmount.
            case PurchaseType.Hard1:
                return new PurchaseReward(TSVManager.instance.HardAmount(0), CurrencyType.hard);
            case PurchaseType.Hard2:
                return new PurchaseReward(TSVManager.instance.HardAmount(1), CurrencyType.hard);
            case PurchaseType.Hard3:
                return new PurchaseReward(TSVManager.instance.HardAmount(2), CurrencyType.hard);

            case PurchaseType.Soft1:
                return new PurchaseReward(TSVManager.instance.SoftAmount(3), CurrencyType.soft);
            case PurchaseType.Soft2:
                return new PurchaseReward(TSVManager.instance.SoftAmount(4), CurrencyType.soft);
            case PurchaseType.Soft3:
                return new PurchaseReward(TSVManager.instance.SoftAmount(5), CurrencyType.soft);

            // Non-currency products give null, which means no currency reward on completion.
            default:
                return null;
        }
    }

    /// <summary>
    /// Reads the balance of the Unibill currency mapped by Currency(type). Soft is the default.
    /// </summary>
    public decimal GetMoney(CurrencyType type = CurrencyType.soft)
    {
        return Unibiller.GetCurrencyBalance(Currency(type));
    }

    public bool DebitBalance(decimal amount, CurrencyType type = CurrencyType.soft)
    {
        // Only a debit that Unibill accepts schedules UpdateAffordNextCar by name, 0.1 seconds
        // later. A refused debit returns false with no refresh.
        if (Unibiller.DebitBalance(Currency(type), amount))
        {
            Invoke("UpdateAffordNextCar", 0.1f);
            return true;
        }
        return false;
    }

    public void CreditBalance(decimal amount, CurrencyType type = CurrencyType.soft)
    {
        Unibiller.CreditBalance(Currency(type), amount);
    }

    IEnumerator RestorePurchases()
    {
        // Each flag is set only when it is still unset locally and Unibill records at least one
        // purchase of that item.
        if (PlayerPrefs.GetInt("noAds", 0) == 0 && Unibiller.GetPurchaseCount(purchaseNoAds) > 0)
            PlayerPrefs.SetInt("noAds", 1);

        if (PlayerPrefs.GetInt("doubleMoney", 0) == 0 && Unibiller.GetPurchaseCount(purchaseDoubleMoney) > 0)
            PlayerPrefs.SetInt("doubleMoney", 1);


        if (PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 0 && Unibiller.GetPurchaseCount(purchaseDoubleMoneyNoAds) > 0)
            PlayerPrefs.SetInt("doubleMoneyNoAds", 1);

        // Unlimited is checked through Global.isUnlimited rather than by reading the PlayerPrefs
        // key directly.
        if (!Global.isUnlimited && Unibiller.GetPurchaseCount(purchaseUnlimited) > 0)
            PlayerPrefs.SetInt("unlimitedGas", 1);

        PlayerPrefs.Save();

        // Waits one frame at a time until the car data exists, because packs modify entries in
        // CarsData.carsInfo.
        while (!CarsData.IsInitialized)
            yield return null;


        string itemId = string.Empty;
        int purchasesCount = 0;

        // Checks StarterPack_1 through StarterPack_8, and pack i maps to GetAvailablePack(i - 1),
        // so StarterPack_3 uses index 2.
        for (int i = 1; i < 9; i++)
        {
            itemId = string.Format("StarterPack_{0}", i);
            purchasesCount = Unibiller.GetPurchaseCount(itemId);

            if (purchasesCount > 0)
            {
                // The pack list is awaited only once some pack has actually been bought.
                while (!TSVManager.instance.IsPackListReady)
                    yield return null;

                TSVManager.StarterPack sp = TSVManager.instance.GetAvailablePack(i - 1);
                CarInfo cf = CarsData.carsInfo[sp.CarOrder];

                cf.available = true;
                // Extra lives are added to one base life, so ExtraLife 2 gives 3 lives. Bonuses
                // become multipliers, so 0.25 becomes 1.25.
                cf.totalLives = sp.ExtraLife + 1;

                cf.nearMissBonus = 1f + sp.NearMissBonus;
                cf.speedingBonus = 1f + sp.SpeedingBonus;
                cf.wrongWayBonus = 1f + sp.WrongWayBonus;

                cf.Save();

                if (sp.NoAds > 0) PlayerPrefs.SetInt("noAds", 1);
                if (sp.DoubleCash > 0) PlayerPrefs.SetInt("doubleMoney", 1);
                // A pack that grants both perks also sets the combined flag.
                if (sp.NoAds > 0 && sp.DoubleCash > 0) PlayerPrefs.SetInt("doubleMoneyNoAds", 1);
            }
        }
    }

    string Currency(CurrencyType type)
    {
        // Any type other than hard maps to "Money".
        return type == CurrencyType.hard ? "Premium" : "Money";
    }

    public Sprite CurrencyIcon(CurrencyType type)
    {
        // Needs at least two icons, ordered soft then hard.
        return _CurrencyIcons[(int)type];
    }
}
