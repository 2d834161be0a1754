/*
 * Shows the current car's extras from GarageController, refreshed only when UpdateFields is
 * called. The lives count appears as text such as "3x", and the life icon shows only with at least
 * one life and takes its other color above one. Each bonus icon shows only when its multiplier
 * exceeds 1.
 */
using UnityEngine;


public class Extras : MonoBehaviour
{
    [SerializeField]
    private TextMesh _LifeAmount;
    [SerializeField]
    private ToggleColor _Life;
    [SerializeField]
    private ToggleSprite _NearMiss;
    [SerializeField]
    private ToggleSprite _Speeding;
    [SerializeField]
    private ToggleSprite _WrongWay;

    public void UpdateFields()
    {
        _LifeAmount.text = string.Format("{0}x", GarageController.CurrentCarInfo.totalLives);
        _Life.SetActive(GarageController.CurrentCarInfo.totalLives > 0);
        _Life.SetColor(GarageController.CurrentCarInfo.totalLives > 1);
        _NearMiss.SetActive(GarageController.CurrentCarInfo.nearMissBonus > 1f);
        _Speeding.SetActive(GarageController.CurrentCarInfo.speedingBonus > 1f);
        _WrongWay.SetActive(GarageController.CurrentCarInfo.wrongWayBonus > 1f);
    }
}
