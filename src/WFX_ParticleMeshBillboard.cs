/*
 * Each time the object renders, rotates a private copy of the particle renderer's mesh so that its
 * vertices face the camera.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystemRenderer))]
public class WFX_ParticleMeshBillboard : MonoBehaviour {

	Mesh mesh;
	Vector3[] vertices;
	Vector3[] rvertices;

	// Use this for initialization
	void Awake () {	
		// Instantiating gives this object its own mesh copy, so the shared mesh asset is not
		// modified.
		mesh = Instantiate(GetComponent<ParticleSystemRenderer>().mesh);
		GetComponent<ParticleSystemRenderer>().mesh = mesh;

		vertices = new Vector3[mesh.vertices.Length];
		for(int i=0; i<vertices.Length; i++){
			vertices[i] = mesh.vertices[i];
		}
		rvertices = new Vector3[vertices.Length];
	}
	
	void OnWillRenderObject () {
		if( mesh == null || Camera.current == null) return;

		// rot matches the camera's orientation, and invRot cancels the object's rotation, which
		// the renderer applies again, so the vertices end up aligned with the camera.
		var rot = Quaternion.LookRotation(Camera.current.transform.forward, Camera.current.transform.up);
		var invRot = Quaternion.Inverse(transform.rotation);

		for(int i=0; i<rvertices.Length; i++){
			// The vertices are always rotated from the copies taken in Awake, so rotations never
			// accumulate between frames.
			rvertices[i] = rot * vertices[i];
			rvertices[i] = invRot * rvertices[i];
		}
		mesh.vertices = rvertices;
	}
}
