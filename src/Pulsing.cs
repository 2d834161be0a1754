/*
 * Pulses the object's local scale linearly between its scale at Awake and that scale times
 * sizeMultiplier, each leg taking timeToResize seconds. Disabling the object puts the base scale
 * back.
 */
using UnityEngine;

public class Pulsing : MonoBehaviour {

    [System.NonSerialized]
    public Vector3 minSize;
    [System.NonSerialized]
    public Vector3 maxSize;

    /// <summary>
    /// Read only in Awake, so changing it later has no effect unless maxSize is set again.
    /// </summary>
    [System.NonSerialized]
    public float sizeMultiplier = 1.2f;
    float time=0;
    float timeToResize = 0.5f;
    bool growUp=true;

    /// <summary>
    /// Only the scale is reset, not time or growUp, so after re-enabling the pulse resumes from its
    /// old phase.
    /// </summary>
    void OnDisable()
    {
        transform.localScale = minSize;
    }

    void Awake()
    {
        minSize = transform.localScale;
        maxSize = minSize * sizeMultiplier;
    }

	// Update is called once per frame
	void Update () {
        time += Time.deltaTime;

        if (growUp)
        {
            // At the end of a leg the scale snaps to the exact target and time starts from 0; any
            // leftover frame time is dropped.
            if (time >= timeToResize)
            {
                time = 0;
                growUp = !growUp;
                transform.localScale = maxSize;
            }
            else
            {
                // Example: base scale 1, multiplier 1.2, time 0.25 of 0.5 gives 1 + 0.2 * 0.5 =
                // 1.1.
                float x = minSize.x + (maxSize.x - minSize.x) * (time / timeToResize);
                float y = minSize.y + (maxSize.y - minSize.y) * (time / timeToResize);
                float z = minSize.z + (maxSize.z - minSize.z) * (time / timeToResize);

                transform.localScale = new Vector3(x, y, z); 
            }
        }
        else
        {
            if (time >= timeToResize)
            {
                time = 0;
                growUp = !growUp;
                transform.localScale = minSize;
            }
            else
            {
                // The same interpolation mirrored from maxSize, so at time 0.25 the scale is 1.2 -
                // 0.1 = 1.1.
                float x = maxSize.x - (maxSize.x - minSize.x) * (time / timeToResize);
                float y = maxSize.y - (maxSize.y - minSize.y) * (time / timeToResize);
                float z = maxSize.z - (maxSize.z - minSize.z) * (time / timeToResize);

                transform.localScale = new Vector3(x, y, z);
            }
        }
    }
}
