/*
 * While held, moves the car's turnValue toward -1 (left) or 1 (right) at _Mod per second, clamped
 * to that range. Releasing the button asks the car to return to straight.
 */
using UnityEngine;

public class TurnButton : Multitouchable {

	/// <summary>
	/// At 1.3, going from 0 to full lock takes about 0.77 s.
	/// </summary>
	[SerializeField] [Range(0.01f, 10f)] private float _Mod = 1.3f;

	public enum TurnSide {left, right};
	public TurnSide turnSide;
	private float value;
	[System.NonSerialized]
	public bool buttonPressed = false;

	public override void OnTouchDown(Vector3 touchPos)
	{	
		buttonPressed = true;
	}

	public override void OnTouchUp()
	{
		buttonPressed = false;
		GameController.instance.playerObj.turnToZero = true;
	}

	void Update()
	{
		if (buttonPressed) {
			// Against the left barrier only the right button acts, and against the right barrier
			// only the left. So the sign inside each of these branches is fixed.
			if (GameController.instance.playerObj.barierCollision == PlayerCarControl.BarierCollision.left) {
				if (turnSide == TurnSide.right)	{
					value = GameController.instance.playerObj.turnValue;
					value += (turnSide == TurnSide.left ? -1 : 1) * Time.deltaTime * _Mod;
					GameController.instance.playerObj.turnValue = Mathf.Clamp(value, -1, 1);
				}
			} else if (GameController.instance.playerObj.barierCollision == PlayerCarControl.BarierCollision.right)	{
				if (turnSide == TurnSide.left) {
					value = GameController.instance.playerObj.turnValue;
					value += (turnSide == TurnSide.left ? -1 : 1) * Time.deltaTime * _Mod;
					GameController.instance.playerObj.turnValue = Mathf.Clamp(value, -1, 1);
				}
            } else {
                value = GameController.instance.playerObj.turnValue;
                value += (turnSide == TurnSide.left ? -1 : 1) * Time.deltaTime * _Mod;
                GameController.instance.playerObj.turnValue = Mathf.Clamp(value, -1, 1);
            }
		}
	}
}
