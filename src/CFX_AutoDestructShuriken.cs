/*
 * Checks every half second whether the particle system, children included, is still alive, and
 * once it is not, deactivates or destroys the object as OnlyDeactivate selects.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}
	
	IEnumerator  CheckIfAlive ()
	{
		while (true) {
			yield return new  WaitForSeconds (0.5f);
			if (!GetComponent<ParticleSystem>().IsAlive(true)) {
				if (OnlyDeactivate) {
                    this.gameObject.SetActive(false);
				}
				else {
					GameObject.Destroy (gameObject);
				}
				break;
			}
		}
	}
}
