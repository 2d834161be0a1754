/*
 * Blinks this object's renderer on and off every half second and destroys the object after four
 * seconds.
 */
using UnityEngine;

public class TutorialText : MonoBehaviour {
	
	private float time = 0f;
	private float totalTime = 0f;
	
	void Start() {
		
	}
	
	void Update () {
		time+=Time.deltaTime;
		totalTime+=Time.deltaTime;
		if (time>=0.5f)
		{
			GetComponent<Renderer>().enabled = !GetComponent<Renderer>().enabled;
			time = 0f;
		}
		if (totalTime>4f)
			Destroy (gameObject);
	}
}
