/*
 * Turns a horizontal drag into a turn value from -1 to 1, measured from where the touch began.
 * Releasing the touch asks the car to return to straight.
 */
using UnityEngine;

public class SwipeController : Multitouchable {

	float xStartPos;
	float maxDistance;
	[System.NonSerialized]
	public bool enable = true;

	void Start()
	{
		// Full lock is reached at a fifth of the collider width; a width of 10 gives 2 world
		// units.
		maxDistance = GetComponent<BoxCollider> ().bounds.size.x/5;
	}

	public override void OnTouchDown(Vector3 touchPos)
	{
		xStartPos = MultiTouchManager.instance.interfaceCamera.ScreenToWorldPoint (touchPos).x;
	}

	public override void OnTouchUp()
	{
		GameController.instance.playerObj.turnToZero = true;
	}

	public override void OnTouchDrag(Vector3 touchPos)
	{
		if (!enable)
						return;

		Vector3 currentPos = MultiTouchManager.instance.interfaceCamera.ScreenToWorldPoint (touchPos); 

		float value = 0;
		// Past full lock the start point is dragged along with the finger, so reversing responds
		// at once. Example: start 0, max 2, finger at 5 gives 2.5, so the start moves to 3 and the
		// value becomes 1. Moving the finger back to 4 then gives 0.5.
		if (Global.tempTurn)
        {
			value = (currentPos.x - xStartPos) / maxDistance;
			if (value < -1)
            {
				xStartPos += (value + 1) * maxDistance;
				value = -1;
			} else if (value > 1)
            {
				xStartPos += (value - 1) * maxDistance;
				value = 1;
			}
		}
        else
        {		
			// Here the start stays fixed, so after overshooting the finger must come back past the
			// full-lock point before the value drops.
			value = Mathf.Abs (currentPos.x - xStartPos) / maxDistance;
			if (value > 1)
				value = 1;
			if (currentPos.x < xStartPos)
				value *= -1;
		}

		// Against the left barrier only positive values are applied, and against the right only
		// negative ones. A blocked value leaves turnValue as it was.
		if (GameController.instance.playerObj.barierCollision == PlayerCarControl.BarierCollision.left)
        {
			if (value > 0)
				GameController.instance.playerObj.turnValue = value;
		} else if (GameController.instance.playerObj.barierCollision == PlayerCarControl.BarierCollision.right)
        {
			if (value < 0)
				GameController.instance.playerObj.turnValue = value;
		}
        else
        {
			GameController.instance.playerObj.turnValue = value;	
		}
	}
}
