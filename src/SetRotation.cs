/*
 * Spins a material's _Rotation matrix about the negative z axis at a rate tied to the player's
 * speed ratio.
 */
using UnityEngine;

public class SetRotation : MonoBehaviour {

    float speedRatio;
    float timer;
    Vector3 direction = new Vector3(0, 0, -1);

    int speed = 60;

    // Use this for initialization
    void Start () {
        timer = 0;
    }

    // Update is called once per frame
    void Update () {

        speedRatio = GameController.instance.playerObj.SpeedRatio * 0.5f;
        // timer holds accumulated degrees at SpeedRatio times 0.5 times 60 per second; ratio 1
        // gives 30 degrees per second.
        timer += Time.deltaTime * speedRatio * speed;
        Quaternion rot = Quaternion.Euler(timer * direction);
        Matrix4x4 rotTest = new Matrix4x4();
        rotTest.SetTRS(Vector3.zero, rot, new Vector3(1, 1, 1));

        // Renderer.material returns this renderer's own material instance, so other objects
        // sharing the asset are unaffected.
        this.GetComponent<Renderer>().material.SetMatrix("_Rotation", rotTest);
    }
}
