using UnityEngine;

/// <summary>
/// Base of the buy popups: shows the icon of the currency the popup asks for.
/// </summary>
public class MoneyPopup : MonoBehaviour
{
    public SpriteRenderer currencyIcon;

    protected void SetCurrency(ShopManager.CurrencyType type)
    {
        currencyIcon.gameObject.SetActive(true);
        currencyIcon.sprite = ShopManager.instance.CurrencyIcon(type);
    }

    protected void DisableCurrency()
    {
        currencyIcon.gameObject.SetActive(false);
    }
}
