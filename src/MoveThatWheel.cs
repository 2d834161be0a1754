/*
 * Spins wheelObject by lowering its local z angle 200 degrees per second, scaled by frame time so
 * the speed is independent of frame rate.
 */
using UnityEngine;

public class MoveThatWheel : MonoBehaviour
{

    public GameObject wheelObject;
    private float speed = 200.0f;

    void Update()
    {
        Vector3 rotate = wheelObject.transform.localEulerAngles;
        rotate.z -= speed * Time.deltaTime;
        wheelObject.transform.localEulerAngles = rotate;
    }
}
