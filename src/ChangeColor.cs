/*
 * After the first frame ends, gives the mesh a random color whose brightness is at least 0.3.
 */
using UnityEngine;
using System.Collections;

public class ChangeColor : MonoBehaviour
{
	[SerializeField]
	private MeshRenderer _Mesh;
	// Use this for initialization
	IEnumerator Start ()
	{
		yield return new WaitForEndOfFrame();
		_Mesh.material.color = Random.ColorHSV(0f, 1f, 0f, 1f, .3f, 1f);
	}
}
