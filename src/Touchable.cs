/*
 * Base class for TouchManager targets. The default press plays the button sound, and release and
 * drag do nothing.
 */
using UnityEngine;

public class Touchable : MonoBehaviour {

	public virtual void OnTouchDown(Vector2 touchPosition)
	{
		SoundManager.instance.PlayButtonSound ();
	}
	
	public virtual void OnTouchUp()
	{
	}
	
	public virtual void OnTouchDrag(Vector2 touchPosition)
	{
	}
}
