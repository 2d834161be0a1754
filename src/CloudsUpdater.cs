/*
 * Calls UpdateExternal on every listed cloud once per frame, from this single Update.
 */
using UnityEngine;

public class CloudsUpdater:MonoBehaviour{
	
	public CloudMovement[] clouds;
	
	void Update () {
		for(int i=0;i<clouds.Length;i++){
			clouds[i].UpdateExternal();
		}
	}
}
