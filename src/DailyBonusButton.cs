/*
 * A touchable tile for one day of the daily bonus: SetUsed shows the used objects and fades the
 * tile, and SetActive shows the active objects and arms the touch, so only an active tile forwards
 * a tap to ClaimReward.
 */
using UnityEngine;

public class DailyBonusButton : Touchable
{
    public DailyBonusController dailyBonusController;
    public GameObject[] usedObjects;
    public GameObject[] activeObjects;
    public SpriteRenderer[] spriteRenderers;
    public TextMesh rewardText;
    public TextMesh dayText;
    public SpriteRenderer rewardSprite;

    /// <summary>
    /// Set only by SetActive; it starts false, so a tile ignores taps until activated.
    /// </summary>
    bool active = false;

    public override void OnTouchUp()
    {
        if (active)
            dailyBonusController.ClaimReward();
    }

    public void SetUsed(bool value)
    {
        for (int i = 0; i < usedObjects.Length; i++)
        {
            usedObjects[i].SetActive(value);
        }

        // Only the true case touches alpha, setting it to 0.5 while keeping each color's RGB.
        if (value)
        {
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                spriteRenderers[i].color = new Color(spriteRenderers[i].color.r, spriteRenderers[i].color.g, spriteRenderers[i].color.b, 0.5f);
            }

            rewardText.color = new Color(rewardText.color.r, rewardText.color.g, rewardText.color.b, 0.5f);
            dayText.color = new Color(dayText.color.r, dayText.color.g, dayText.color.b, 0.5f);
        }
    }

    public void SetActive(bool value)
    {
        for (int i = 0; i < activeObjects.Length; i++)
        {
            activeObjects[i].SetActive(value);
        }

        active = value;
    }
}
