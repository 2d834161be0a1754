/*
 * A flash overlay, hidden in Awake. Show turns it on and fades its alpha, disabling the renderer
 * at the end.
 */
using UnityEngine;
using System.Collections;

public class WhiteScreen : MonoBehaviour {

	private Renderer _Renderer;

	private void Awake() {
		_Renderer = GetComponent<Renderer>();
		_Renderer.enabled = false;
	}
	
	public void Show(float time = 0.5f, float delay = 0.1f) {
        _Renderer.enabled = true;
		StartCoroutine(Fade(time, delay));
	}
	
	/// <summary>
	/// Alpha starts at (duration + delay) / duration, for example 0.6 / 0.5 = 1.2. It stays at or
	/// above 1 through the delay, then falls toward 0 over the duration.
	/// </summary>
	private IEnumerator Fade(float duration, float delay) {
		float timer = duration + delay;

		Color color = _Renderer.material.color;
		_Renderer.enabled = true;
		
		while(timer > 0f) {
			color.a = timer / duration;
			_Renderer.material.color = color;
			
			yield return null;
			
			timer -= Time.deltaTime;
		}
		_Renderer.enabled = false;
	}
}
