using UnityEngine;

/// <summary>
/// Turns the garage camera slowly around the car until a drag stops it; GarageSlider starts it
/// again when the drag has coasted out.
/// </summary>
public class RotateGarageCam : MonoBehaviour
{
    //FIELDS: *************************************************************************************
    public GameObject cameraRotator;
    public float degreesPerSecond = 10f;
    private bool rotating = true;

    //UNITY METHODS: ******************************************************************************
    private void Update()
    {
        if (rotating)
        {
            cameraRotator.transform.Rotate(0, degreesPerSecond * Time.deltaTime, 0);
        }
    }

    //PUBLIC METHODS: *****************************************************************************
    public void startRotating()
    {
        rotating = true;
    }

    public void stopRotating()
    {
        rotating = false;
    }
}
