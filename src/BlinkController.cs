/*
 * Flips the active state of every listed object once each totalTime seconds.
 */
using UnityEngine;

public class BlinkController : MonoBehaviour {
    public float totalTime;
    public GameObject[] gameObjects;
	private float time;

	// Update is called once per frame
	void Update () {
        time += Time.deltaTime;
        if (time >= totalTime)
        {
            for(int i = 0; i < gameObjects.Length; ++i)
            {
                gameObjects[i].SetActive(!gameObjects[i].activeSelf);
            }
            // Subtracting keeps the overshoot, so the rhythm doesn't drift: with totalTime 0.5 and
            // time 0.52, the next period starts from 0.02.
            time -= totalTime;
        }
	}
}
