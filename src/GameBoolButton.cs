/*
 * Lets other code poll whether a multitouch button is held: isPressed is set on touch down and
 * cleared on touch up.
 */
using UnityEngine;

public class GameBoolButton : Multitouchable
{
    [System.NonSerializedAttribute]
    public bool isPressed;

    public override void OnTouchDown(Vector3 touchPos)
    {
        isPressed = true;
    }

    public override void OnTouchUp()
    {
        isPressed = false;
    }
}
