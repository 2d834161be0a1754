/*
 * Touch down plays a sound and shrinks the button to 90% in 0.2 s; touch up restores the scale
 * saved in Awake and invokes methodName on control if one is set.
 */
using UnityEngine;

public class Button : Touchable
{
	public MonoBehaviour control;
	public string methodName;

	private Vector3 originalScale;

	private void Awake()
	{
		originalScale = gameObject.transform.localScale;
	}

	public override void OnTouchDown(Vector2 touchPosition)
	{
        SoundManager.instance.PlayButtonSound();

		iTween.ScaleTo(
			gameObject,
			iTween.Hash(
				"scale", originalScale * 0.9f,
				"time", 0.2f
			)
		);
	}
	
	public override void OnTouchUp()
	{
		iTween.ScaleTo(
			gameObject,
			originalScale,
			0.2f
		);

		if (!string.IsNullOrEmpty(methodName))
		{
			control.Invoke(methodName, 0f);
		}
	}
}
