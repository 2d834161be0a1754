/*
 * Shows a price and a set of lock overlays. SetAvailable writes the price text, keeps the flag in
 * available for subclasses, and hides the overlays when available or shows them when not.
 */
using UnityEngine;

public class LockButton : Touchable
{
    public GameObject[] lockedObject;
    public TextMesh priceText;
    public int price = 0;
    protected bool available = false;

    void Start()
    {

    }

    public virtual void SetAvailable(bool value)
    {
        priceText.text = price.ToString();
        available = value;
        for (int i = 0; i < lockedObject.Length; i++)
        {
            lockedObject[i].SetActive(!value);
        }
    }


}
