using UnityEngine;

/// <summary>
/// Touch handle for a Slider: pressing starts dragging and releasing commits the value.
/// </summary>
public class SliderButton : Touchable 
{	
	//link to the slider
	public Slider slider;
	
	//pressing the button, we mark the slider to start dragging
	public override void OnTouchDown(Vector2 touchPosition)
	{
		slider.dragging = true;
	}
	
	//releasing the button, we calculate the new estimated value
	public override void OnTouchUp()
	{
		slider.SetNewValue();
	}
	
	//dragging the button, we update the button's position
	public override void OnTouchDrag(Vector2 touchPosition)
	{
		// Follows only the touch x; Slider.Update clamps it to the bar.
		Vector3 worldTouch = TouchManager.instance.interfaceCamera.ScreenToWorldPoint(touchPosition);
		transform.position = new Vector3(worldTouch.x, transform.position.y, transform.position.z);
	}
}
