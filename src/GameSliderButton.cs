/*
 * Moves a slider handle with touch. Touch down marks the slider as dragging. Dragging sets the
 * handle's x to the touch point converted through the interface camera, keeping y and z. Release
 * asks the slider to take its new value.
 */
using UnityEngine;

public class GameSliderButton : Multitouchable
{
    public Slider slider;

    public override void OnTouchDown(Vector3 position)
    {
        slider.dragging = true;
    }

    public override void OnTouchUp()
    {
        slider.SetNewValue();
    }

    public override void OnTouchDrag(Vector3 touchPosition)
    {
        Vector3 nPosInWorld = MultiTouchManager.instance.interfaceCamera.ScreenToWorldPoint(touchPosition);
        transform.position = new Vector3(nPosInWorld.x, transform.position.y, transform.position.z);
    }
}
