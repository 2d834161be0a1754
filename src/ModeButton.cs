/*
 * On release, stores its playModeType in Global.playModeType, then opens the free ride screen for
 * free_mode or scene selection for any other mode.
 */
using UnityEngine;

public class ModeButton : Touchable
{
    public MenuController menuController;
    public FreeModeController gameModeController;
    public Global.PlayModeType playModeType;

    public override void OnTouchUp()
    {
        if (playModeType == Global.PlayModeType.free_mode)
        {
            Global.playModeType = playModeType;
            menuController.OpenFreeRide();
        }
        else
        {
            Global.playModeType = playModeType;
            menuController.OpenSceneSelect();
        }
    }
}
