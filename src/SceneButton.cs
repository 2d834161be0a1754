/*
 * Scene-selection button that selects its scene when available and otherwise asks the scene
 * controller to buy it.
 */
using UnityEngine;

public class SceneButton : LockButton
{
	public SceneSelectController sceneController;
	public Global.SceneType sceneType;
	public Renderer scenePlaceholder;

	public override void OnTouchUp()
	{
		// available decides which path runs on release.
		if (available)
		{
			sceneController.SelectScene (this);
		}
		else
		{
			sceneController.BuyScene (this);
		}
	}
}
