using UnityEngine;

/// <summary>
/// The pivot that holds the garage showcase camera; a drag turns it around the car, sideways
/// freely and up and down within limits.
/// </summary>
public class ShowcaseCamera : MonoBehaviour
{
    //FIELDS: *************************************************************************************
    public float sensitivity = 0.2f;
    public float minPitch = 0f;
    public float maxPitch = 60f;
    private float yaw;
    private float pitch;

    //PUBLIC METHODS: *****************************************************************************
    public void Rotate(Vector2 delta)
    {
        yaw += delta.x * sensitivity;
        pitch = Mathf.Clamp(pitch + delta.y * sensitivity, minPitch, maxPitch);
        transform.localRotation = Quaternion.Euler(pitch, yaw, 0);
    }
}
