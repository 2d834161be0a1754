/*
 * A UI-based daily bonus tile that shows its state through colors on four fixed children instead
 * of enabling objects. usedObjects must hold at least four entries, with an Image on entries 0 to
 * 2 and a Text on entry 3. SetUsed colors the tile as collected or not, choosing car colors when
 * the controller's bonusType is Car, and SetActive colors the background and arms the tap that
 * calls ClaimReward.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusButtonNew : Touchable
{
    public DailyBonusControllerNew dailyBonusController;
    public GameObject[] usedObjects;
    public GameObject[] activeObjects;
    public Sprite[] spriteRenderers;
    public Text rewardText;
    public Text dayText;
    public Image rewardSprite;
    public Image rewardCar;

    public Color _activeColor;
    public Color _activeColorCar;
    public Color _inactiveColor;
    public Color _activeColorText;
    public Color _inactiveColorText;
    public Color _activeColorSelected;

    /// <summary>
    /// Set only by SetActive; taps are ignored until it is true.
    /// </summary>
    bool active = false;

    public override void OnTouchUp()
    {
        if (active)
            dailyBonusController.ClaimReward();
    }

    public void SetUsed(bool value)
    {
        if(value)
        {
            usedObjects[0].GetComponent<Image>().color = _activeColorSelected;
            usedObjects[1].GetComponent<Image>().color = _inactiveColor;
            usedObjects[2].GetComponent<Image>().color = _inactiveColor;
            usedObjects[3].GetComponent<Text>().color = _inactiveColorText;
            // Collected tiles also replace the label with fixed English text, not a Lang string.
            usedObjects[3].GetComponent<Text>().text = "COLLECTED";
        }
        else
        {
            usedObjects[0].GetComponent<Image>().color = _activeColorSelected;
            // The controller's single bonusType is read, so every tile sharing that controller
            // picks the same color set.
            if (dailyBonusController.bonusType == DailyBonusControllerNew.RewardType.Car)
            {
                usedObjects[1].GetComponent<Image>().color = _activeColorCar;
                usedObjects[2].GetComponent<Image>().color = _activeColorCar;
                usedObjects[3].GetComponent<Text>().color = _inactiveColorText;
            }              
            else
            {
                usedObjects[1].GetComponent<Image>().color = _activeColor;
                usedObjects[2].GetComponent<Image>().color = _activeColor;
                usedObjects[3].GetComponent<Text>().color = _activeColorText;
            }              
        }
        
    }

    public void SetActive(bool value)
    {
        // An active tile's first child gets _inactiveColor and an inactive one gets
        // _activeColorSelected; SetUsed also writes this child, so the later call decides the
        // final color.
        if (value)
            usedObjects[0].GetComponent<Image>().color = _inactiveColor;
        else
            usedObjects[0].GetComponent<Image>().color = _activeColorSelected;

        active = value;
    }
}
