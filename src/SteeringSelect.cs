/*
 * Each handler stores a steering code (swipe 2, buttons 1, tilt 0) with acceleration 0, then
 * starts play with the tutorial.
 */
using UnityEngine;

public class SteeringSelect : MonoBehaviour {

    void SelectSwipe() {
        PlayerPrefs.SetInt("steering", 2);
        PlayerPrefs.SetInt("acceleration", 0);
        StartGame();
    }

    void SelectButtons() {
        PlayerPrefs.SetInt("steering", 1);
        PlayerPrefs.SetInt("acceleration", 0);
        StartGame();
    }

    void SelectTilt() {
        PlayerPrefs.SetInt("steering", 0);
        PlayerPrefs.SetInt("acceleration", 0);
        StartGame();
    }

    /// <summary>
    /// Reads the choice back from PlayerPrefs. Only tilt sets tiltSteering, and acceleration 0
    /// turns on autoAcceleration. It then leaves the menu tutorial, shows the game interface and
    /// hides this chooser.
    /// </summary>
    void StartGame()
    {

        int steeringType = PlayerPrefs.GetInt("steering");
        int accelerationType = PlayerPrefs.GetInt("acceleration");

        GameController.instance.playerObj.autoAcceleration = accelerationType == 0 ? true : false;
        GameController.instance.playerObj.tiltSteering = steeringType == 0 ? true : false;

        Global.menuTutorialRunning = false;
        GameInterface.instance.EnableInterface();
        GameInterface.instance.tutorialController.StartTutorial();
        TutorialController.steeringChosen = true;

        gameObject.SetActive(false);
    }
}
