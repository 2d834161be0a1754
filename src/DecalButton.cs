/*
 * Decal strip button whose horizontal drag scrolls the garage buttons by old minus new x; touch up
 * does nothing, and time counts the seconds since the last touch down.
 */
using UnityEngine;

public class DecalButton : LockButton
{
	public GarageController garage;

	private float time;
    private Vector2 lastPos;
    private const float maxTime = 0.25f;

    public override void OnTouchUp()
    {
       
    }

    public override void OnTouchDown(Vector2 touchPosition)
    {
        time = 0;
        lastPos = touchPosition;
    }

    public override void OnTouchDrag(Vector2 touchPosition)
    {
        garage.MoveButtons(lastPos.x - touchPosition.x);
        lastPos = touchPosition;
    }

    private void Update()
    {
        time += Time.deltaTime;
    }




}
