/*
 * Hides all sprite renderers under this object while the player is farther than distanceComparer
 * in the XY plane, and shows them again once the player comes back within range.
 */
using UnityEngine;

public class CloudDisabler : MonoBehaviour {
	[SerializeField]
	private Transform player;
	[SerializeField]
	private float distanceComparer;
	public SpriteRenderer[] children;
	private bool cloudEnabled=true;

	void Awake()
    {
		children = GetComponentsInChildren<SpriteRenderer> ();
    }

	void Update ()
    {
		Vector2 pl = new Vector2 (player.position.x, player.position.y);
		Vector2 cloud = new Vector2 (transform.position.x, transform.position.y);
		// cloudEnabled makes the renderers get written only when the player crosses the distance,
		// not on every frame.
		if (Vector2.Distance (pl, cloud) > distanceComparer) {
			if(cloudEnabled){
				cloudEnabled=false;
				foreach(Renderer r in children){
					r.enabled=false;
				}
			}
		}
		else{
			if(!cloudEnabled){
				cloudEnabled=true;
				foreach(Renderer r in children){
					r.enabled=true;
				}
			}
		}
	}
}
