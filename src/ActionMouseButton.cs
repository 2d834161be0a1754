/*
 * On a mouse press over this object's collider, invokes the named method on control.
 */
using UnityEngine;

public class ActionMouseButton : Touchable
{
	public MonoBehaviour control;
	public string methodName;

	private void OnMouseDown()
	{
		control.Invoke(methodName, 0f);
	}
}
