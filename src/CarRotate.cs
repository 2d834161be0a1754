/*
 * Drag handler for the car showcase: each drag step sends the movement since the previous touch
 * point, old minus new, to showcaseCamera.Rotate, and isAutoRotating is cleared while a touch is
 * held.
 */
using UnityEngine;

public class CarRotate : Touchable
{
	
	public ShowcaseCamera showcaseCamera;
	public Vector2 defaultRotation = new Vector2(1f, 0f);
	private Vector2 lastPosition;
	private bool isAutoRotating = true;

	public override void OnTouchDown(Vector2 touchPos)
	{
		lastPosition = touchPos;
		isAutoRotating = false;
	}

	public override void OnTouchUp()
	{
		base.OnTouchUp();

		isAutoRotating = true;
	}

	public override void OnTouchDrag(Vector2 touchPos)
	{
		var delta = lastPosition - touchPos;
		lastPosition = touchPos;
		showcaseCamera.Rotate(delta);
	}

	private void Update()
	{
	}
}
