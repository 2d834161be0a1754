/*
 * Toggles the light on and off, holding each state for roughly time seconds.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour
{

    private float timer;

    public float time = .05f;

    // Use this for initialization
    void Start()
    {
        timer = time;
        StartCoroutine("Flicker");
    }

    private IEnumerator Flicker()
    {
        while (true)
        {

            GetComponent<Light>().enabled = !GetComponent<Light>().enabled;

            // The do-while always waits at least one frame, and any overshoot past zero is dropped
            // when timer resets; at 60 fps, 0.05 seconds is about three frames per state.
            do
            {
                timer -= Time.deltaTime;
                yield return null;
            } while (timer > 0);
            timer = time;
        }
    }
}
