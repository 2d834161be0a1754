/*
 * Lets the player cycle steering and acceleration modes in a settings pane and saves them to
 * PlayerPrefs when the pane closes. OnEnable loads the saved indices as both start and current
 * values, the toggles change only the current values, and UpdatePane refreshes the localized
 * labels. OnDisable writes both modes back only if one changed, applies them to the player (index
 * 0 meaning tilt steering and auto acceleration) and may start the tutorial. The lights and horn
 * toggles write their own keys at once.
 */
using UnityEngine;
using MIVEFEN.Localization;

public class GameOptionController : MonoBehaviour {
    public TextMesh textSteering;
    public TextMesh textAcceleration;
    /// <summary>
    /// Order matters: index 0 is what OnDisable treats as tilt steering, and each entry is appended
    /// to the localization key in UpdatePane.
    /// </summary>
    private readonly string[] steeringMode = new string[] {
        "tilt", "buttons", "swipe"
    };
    private readonly string[] accelerationMode = new string[] {
        "auto", "manual"
    };

    /// <summary>
    /// The start values keep the indices loaded in OnEnable so that OnDisable can tell whether
    /// anything changed.
    /// </summary>
    private int startSteering = -1;
    private int currentSteering = -1;
    private int startAcceleration = -1;
    private int currentAcceleration = -1;
    public TextMesh textLight;
    public TextMesh textHorn;

    public Color colorOn;
    public Color colorOff;
    private void OnEnable()             
    {
        this.startSteering = PlayerPrefs.GetInt("steering", 0);
        this.currentSteering = this.startSteering;
        this.startAcceleration = PlayerPrefs.GetInt("acceleration", 0);
        this.currentAcceleration = this.startAcceleration;
        UpdatePane();
    }

    private void OnDisable()
    {
        // If neither mode changed, nothing is written and the player is left as it is.
        if (this.startSteering != this.currentSteering || this.startAcceleration != this.currentAcceleration) {
            PlayerPrefs.SetInt("steering", this.currentSteering);
            PlayerPrefs.SetInt("acceleration", this.currentAcceleration);
            GameController.instance.playerObj.autoAcceleration = (this.currentAcceleration == 0);
            GameController.instance.playerObj.tiltSteering = (this.currentSteering == 0);
            if (TutorialController.ShowTutorial())
            {
                // The player gets a fixed speed before the tutorial starts.
                GameController.instance.playerObj.currentSpeed = 21;
                GameInterface.instance.tutorialController.gameObject.SetActive(true);
                GameInterface.instance.tutorialController.StartTutorial();
            }
        }
    }

    private void UpdatePane()
    {
        // The saved index must lie in 0..2 for steering and 0..1 for acceleration, or the array
        // lookup throws; for example, steering 1 gives the key "button_settings_Steer_buttons".
        this.textSteering.text = LocalizationManager.GetText(string.Format("button_settings_Steer_{0}", this.steeringMode[this.currentSteering]));
        this.textAcceleration.text = LocalizationManager.GetText(string.Format("button_settings_Acceleration_{0}", this.accelerationMode[this.currentAcceleration]));
    }

    private void ToggleSteering()
    {
        // Pre-increment, then wrap: 2 becomes 3 and is reset to 0, so the value cycles 0, 1, 2.
        if (++this.currentSteering > 2) {
            this.currentSteering = 0;
        }
        UpdatePane();
    }

    private void ToggleAcceleration()
    {
        // Cycles 0, 1, so each press flips between auto and manual.
        if (++this.currentAcceleration > 1) {
            this.currentAcceleration = 0;
        }
        UpdatePane();
    }

    private void ToggleLights()
    {
        // A missing key reads as 1 (on), so the first press turns the lights off; the label is set
        // only when toggled.
        if (PlayerPrefs.GetInt("lights", 1) == 0)
        {
            PlayerPrefs.SetInt("lights", 1);
            textLight.text = "ON";
            textLight.color = colorOn;
        }
        else if (PlayerPrefs.GetInt("lights", 1) == 1)
        {
            PlayerPrefs.SetInt("lights", 0);
            textLight.text = "OFF";
            textLight.color = colorOff;
        }
    }
    private void ToggleHorn()
    {
        // The same rule as for lights: missing means on, and each press flips between 1 and 0.
        if (PlayerPrefs.GetInt("horn", 1) == 0)
        {

            PlayerPrefs.SetInt("horn", 1);
            textHorn.text = "ON";
            textHorn.color = colorOn;
        }
        else if (PlayerPrefs.GetInt("horn", 1) == 1)
        {
            PlayerPrefs.SetInt("horn", 0);
            textHorn.text = "OFF";
            textHorn.color = colorOff;
        }
    }
}
