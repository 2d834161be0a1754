/*
 * Drives the car forward along its local z axis each frame, sets its yaw from turnValue and
 * driving direction, and keeps its world z between the outermost track lines.
 */
using UnityEngine;
using System;

public class CarController : MonoBehaviour {

    [NonSerialized]
    public float currentSpeed;
    [NonSerialized]
    public bool backward;

    public float maxSpeed;
    [NonSerialized]
    public float turnValue;

    public float turnSpeed = 10;
    public bool isMoving = true;

    public Collider carCollider;

    public Transform[] wheelObjs;
    public Transform[] backWheels;

    public float wheelSpeed;

    public bool wheelRotate;

    void Awake(){
        // Replaces any collider assigned in the inspector with the BoxCollider; its bounds are a
        // world-space box, so size.z changes as the car turns.
        carCollider = gameObject.GetComponent<BoxCollider>();
    }

	// Update is called once per frame
	void LateUpdate () {
        if (!isMoving || GameController.instance.isPaused)
            return;

        // The distance is Global.GetUnitySpeed(currentSpeed) times deltaTime, so travel does not
        // depend on frame rate.
        this.gameObject.transform.Translate(new Vector3(0, 0, Global.GetUnitySpeed(currentSpeed) * (Time.deltaTime)));



        // Base yaw is 90 degrees, or 270 when backward, offset by turnValue times turnSpeed; e.g.
        // turnValue 0.5 with turnSpeed 10 gives 95 degrees.
        this.gameObject.transform.rotation = Quaternion.Euler(this.gameObject.transform.eulerAngles.x, (turnValue * turnSpeed) + (backward ? 270 : 90), this.gameObject.transform.eulerAngles.z);


		// The first track's leftLine z bounds the car from above and, below, the last track's
		// rightLine z does so from below, each shifted by 1.8 and half the collider's depth.
		if (transform.position.z - (carCollider.bounds.size.z / 2) > GameController.instance.tracks[0].leftLine.transform.position.z - 1.8f)
        {
			Vector3 position2 = transform.position;
			position2.z = GameController.instance.tracks[0].leftLine.transform.position.z + (carCollider.bounds.size.z / 2) - 1.8f;
			transform.position = position2;
        }

		if (transform.position.z + (carCollider.bounds.size.z / 2) < GameController.instance.tracks[GameController.instance.tracks.Length - 1].rightLine.transform.position.z + 1.8f)
        {
			Vector3 position3 = transform.position;
			position3.z = GameController.instance.tracks[GameController.instance.tracks.Length - 1].rightLine.transform.position.z - (carCollider.bounds.size.z / 2) + 1.8f;
			transform.position = position3;
        }



    }
}
