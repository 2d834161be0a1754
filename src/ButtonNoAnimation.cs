/*
 * Plays the button sound on touch down and invokes methodName on control at touch up, without any
 * scaling.
 */
using UnityEngine;

public class ButtonNoAnimation : Touchable
{
	public MonoBehaviour control;
	public string methodName;

	private Vector3 originalScale;

	public override void OnTouchDown(Vector2 touchPosition)
	{
        SoundManager.instance.PlayButtonSound();

		
	}

	public override void OnTouchUp()
	{
		control.Invoke(methodName, 0f);
	}

}
