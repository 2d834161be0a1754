/*
 * On touch release, invokes the named method on the assigned control.
 */
using UnityEngine;

public class ActionButton : Touchable
{
	public MonoBehaviour control;
	public string methodName;

	public override void OnTouchUp()
	{
		control.Invoke(methodName, 0f);
	}
}
