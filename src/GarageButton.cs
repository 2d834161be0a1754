/*
 * Shows a garage button's price as text, set once in Start; ShowPrice toggles that text's object.
 */
using UnityEngine;

public class GarageButton : Touchable
{
    public TextMesh priceText;
    public int price = 0;

    void Start()
    {
        priceText.text = price.ToString();
    }

    public void ShowPrice(bool value)
    {
        priceText.gameObject.SetActive(value);
    }
}
