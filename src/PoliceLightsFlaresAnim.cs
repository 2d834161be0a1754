/*
 * Pulses the alpha of the red and blue light tints every frame with sines that are half a period
 * apart, so one brightens as the other fades.
 */
using UnityEngine;

public class PoliceLightsFlaresAnim : MonoBehaviour
{
	//materials
	public Renderer policeRed;
	public Renderer policeBlue;
	
	//color alpha
	[Range(0.0f,1.0f)]
	public float redAlpha = 0.5f;
	[Range(0.0f,1.0f)]
	public float blueAlpha = 0.5f;

	void Start () {

	}

	void Update ()
	{
		//get sinus
		redAlpha = Mathf.Sin (2 * Mathf.PI + 7 * Time.timeSinceLevelLoad);
		// sin(2π + x) equals sin x and sin(π + x) equals -sin x, so the two alphas are exact
		// opposites and repeat about every 0.9 s (2π/7).
		blueAlpha = Mathf.Sin (Mathf.PI + 7 * Time.timeSinceLevelLoad);
		
		//set alpha
		policeRed.material.SetColor("_TintColor",new Color(1,0,0, redAlpha));
		// Renderer.material gives each renderer its own material instance, so other objects
		// sharing the material are not tinted.
		policeBlue.material.SetColor("_TintColor",new Color(0,0,1, blueAlpha));
	}
	
}
