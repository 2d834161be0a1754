/*
 * Shows a list of cameras one after another, each for its matching Time entry. Start hides every
 * camera but the first and schedules SwitchCamera, which reschedules itself until it wraps back to
 * the first camera and then stops.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Camera[] Cameras;
    public float[] Time;
    public int index = 0;
    float[] RealTime;

    void Start()
    {
        // Nothing is hidden or scheduled unless both arrays have the same length.
        if(Cameras.Length == Time.Length)
        {
            RealTime = new float[Time.Length];
            float t = 0;
            for(int i = 0; i < Time.Length; i++)
            {
                t += Time[i];
                RealTime[i] = t;
                if(i > 0)
                    Cameras[i].gameObject.SetActive(false);
            }
            Invoke("SwitchCamera", RealTime[0]);
        }
    }

    private void SwitchCamera()
    {
        Cameras[index].gameObject.SetActive(false);
        index++;
        if(index == Cameras.Length)
        {
            index = 0;
            Cameras[index].gameObject.SetActive(true);
            return;
        }

        Cameras[index].gameObject.SetActive(true);
        if(index < Cameras.Length)
            Invoke("SwitchCamera", Time[index]);
    }
}
