/*
 * Button subclass whose ChangeCamPerspective forwards to GameController.instance.ChangeToTPPorFPP.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeCamera : Button
{
    public void ChangeCamPerspective()
	{
		GameController.instance.ChangeToTPPorFPP();
	}
}
