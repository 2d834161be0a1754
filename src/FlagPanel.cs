/*
 * Represents one language tile. LanguageChoose fills its sprite and label through changeFlag and
 * sets itself as controller. A pointer click marks the tile selected and raises the static
 * eFlagSelected event with the label text, which every subscriber receives whichever tile was
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;


public class FlagPanel : MonoBehaviour, IPointerClickHandler
{
    public LanguageChoose controller;
    public GameObject bgSeleted;
    public GameObject markSeleted;
    public Image flag;
    public Text flagName;
    public string lang;
    public static event System.Action<string> eFlagSelected;

    // Change image flag and name
    public void changeFlag(Sprite newFlag, string name)
    {
        flag.sprite = newFlag;
        flagName.text = name;
        // lang holds the display name, not a code; the controller maps it to a code later.
        lang = name;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        bgSeleted.SetActive(true);
        markSeleted.SetActive(true);
        // The null check skips raising the event when nothing has subscribed.
        if (eFlagSelected != null)
            eFlagSelected(flagName.text);
    }

    public void SelectLanguage()
    {
        controller.SelectLanguage(lang);
    }
}
