/*
 * Fills a simple purchase popup with the action text, the same price in every price label with
 * group separators (1500 shows as "1,500" under an English culture), and the currency through the
 * inherited SetCurrency.
 */
using UnityEngine;

public class BuyPopupController : MoneyPopup
{
    public TextMesh buyText;

    [SerializeField]
    TextMesh[] pricesTexts;

    public void SetTexts(string buy, int price, ShopManager.CurrencyType type)
    {
        buyText.text = buy;
        for (int i = 0; i < pricesTexts.Length; i++)
        {
            pricesTexts[i].text = price.ToString("N0");
        }
        SetCurrency(type);
    }
}
