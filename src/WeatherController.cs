using UnityEngine;

/// <summary>
/// The weather effects that follow the player car (rain, snow, dust); they run only while the FX
/// option is on.
/// </summary>
public class WeatherController : MonoBehaviour
{
    public static WeatherController I;
    public GameObject[] effects;

    void Awake()
    {
        I = this;
        UpdateFxSettings();
    }

    void OnDestroy()
    {
        if (I == this) I = null;
    }

    /// <summary>
    /// Applies the FX option that Slider saves under "fxEnabled" (0 is off).
    /// </summary>
    public void UpdateFxSettings()
    {
        bool enabledFx = PlayerPrefs.GetInt("fxEnabled", 1) != 0;
        foreach (GameObject effect in effects)
        {
            effect.SetActive(enabledFx);
        }
    }
}
