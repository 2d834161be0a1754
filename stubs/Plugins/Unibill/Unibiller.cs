// Stand-in for the Unibill in-app purchase plug-in: no store is reached. The inventory (item ids,
// price strings, currencies) is read from Resources/unibillInventory; balances live in PlayerPrefs.
// Every purchase answers unpaid unless a test's own call marks the next one paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using Unibill;
using UnityEngine;

public enum UnibillState { SUCCESS, CRITICAL_ERROR }

public class PurchasableItem
{
    public PurchasableItem(string price) { localizedPriceString = price; }
    public string localizedPriceString { get; }
}

namespace Unibill
{
    public class PurchaseEvent
    {
        public PurchaseEvent(PurchasableItem item) { PurchasedItem = item; }
        public PurchasableItem PurchasedItem { get; }
    }

    public class PurchaseFailedEvent { }
}

public static class Unibiller
{
    static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();
    static readonly List<string> currencies = new List<string>();
    static bool nextPurchasePaid;

    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchaseFailedEvent> onPurchaseFailed;
#pragma warning disable 67
    public static event Action<bool> onTransactionsRestored;
#pragma warning restore 67

    public static void Initialise()
    {
        items.Clear();
        currencies.Clear();
        var asset = Resources.Load<TextAsset>("unibillInventory");
        if (asset == null) { onBillerReady?.Invoke(UnibillState.CRITICAL_ERROR); return; }
        using (var doc = JsonDocument.Parse(asset.text))
        {
            foreach (var c in doc.RootElement.GetProperty("currencies").EnumerateArray()) currencies.Add(c.GetString());
            foreach (var i in doc.RootElement.GetProperty("items").EnumerateArray())
            {
                string id = i.GetProperty("id").GetString();
                items[id] = new PurchasableItem(i.GetProperty("price").GetString());
            }
        }
        onBillerReady?.Invoke(UnibillState.SUCCESS);
    }

    // Test hook: the next purchase is answered as paid.
    public static void MarkNextPurchasePaid() { nextPurchasePaid = true; }

    public static PurchasableItem GetPurchasableItemById(string id) => id != null && items.TryGetValue(id, out var item) ? item : null;

    public static void initiatePurchase(string purchasableId, string developerPayload = "")
    {
        initiatePurchase(GetPurchasableItemById(purchasableId), developerPayload);
    }

    public static void initiatePurchase(PurchasableItem purchasable, string developerPayload = "")
    {
        bool paid = nextPurchasePaid && purchasable != null;
        nextPurchasePaid = false;
        // The answer comes before initiatePurchase returns, whereas a store answers only after its
        // own purchase screen. A purchase of an unknown id fails and still uses up the paid mark.
        if (paid) onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(purchasable));
        else onPurchaseFailed?.Invoke(new PurchaseFailedEvent());
    }

    /// <summary>
    /// Always 0 in this stub, unlike Unibill, which counts the purchases made of the item.
    /// </summary>
    public static int GetPurchaseCount(PurchasableItem item) => 0;
    public static int GetPurchaseCount(string purchasableId) => 0;

    static string Key(string currency) => "unibill.balance." + currency;

    public static decimal GetCurrencyBalance(string currencyIdentifier) =>
        decimal.Parse(PlayerPrefs.GetString(Key(currencyIdentifier), "0"), CultureInfo.InvariantCulture);

    public static void CreditBalance(string currencyIdentifier, decimal amount)
    {
        PlayerPrefs.SetString(Key(currencyIdentifier), (GetCurrencyBalance(currencyIdentifier) + amount).ToString(CultureInfo.InvariantCulture));
    }

    public static bool DebitBalance(string currencyIdentifier, decimal amount)
    {
        decimal balance = GetCurrencyBalance(currencyIdentifier);
        if (amount > balance) return false;
        PlayerPrefs.SetString(Key(currencyIdentifier), (balance - amount).ToString(CultureInfo.InvariantCulture));
        return true;
    }
}
