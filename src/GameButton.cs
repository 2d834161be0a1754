/*
 * Handles a press button. On touch down it plays the button sound and shrinks to 90% over 0.2 s.
 * On release it scales back and calls methodName on control by name through Invoke. Both tweens
 * ignore time scale, so they still play while the game runs at timeScale 0.
 */
using UnityEngine;

public class GameButton : Multitouchable
{
    public MonoBehaviour control;
    public string methodName;
    private Vector3 originalScale;

    private void Awake()
    {
        // The scale is captured once, so every press returns to the same size.
        originalScale = gameObject.transform.localScale;
    }

    public override void OnTouchDown(Vector3 touchPosition)
    {
        SoundManager.instance.PlayButtonSound();
        iTween.ScaleTo(gameObject, iTween.Hash("scale", originalScale * 0.9f, "time", 0.2f, "ignoretimescale", true));
    }

    public override void OnTouchUp()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", originalScale, "time", 0.2f, "ignoretimescale", true));
        control.Invoke(methodName, 0f);

    }
}
