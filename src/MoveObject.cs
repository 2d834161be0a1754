/*
 * Moves the object back and forth along world x between startPosition.x - xDelta and
 * startPosition.x + xDelta at a constant speed of xDelta / timeToMax, keeping y and z at their
 * start values.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour {

    public float xDelta;
    public float timeToMax;

    Vector3 startPosition;
    float time = 0;
    bool goRight = true;

    // Use this for initialization
    void Start () {
        // The start position is read once in Start, so both bounds stay fixed to where the object
        // began.
        startPosition = gameObject.transform.position;
    }
	
	// Update is called once per frame
	void Update () {
        time += Time.deltaTime;

        if (goRight)
        {
            // Example: xDelta 2 and timeToMax 1 give 2 units per second, so the first leg to the
            // right edge takes 1 second and each full sweep takes 2.
            float nextPositionX = gameObject.transform.position.x + (xDelta / timeToMax) * Time.deltaTime;

            // Crossing the edge snaps the object exactly onto it and reverses direction, so it
            // never overshoots.
            if (nextPositionX >= startPosition.x + xDelta)
            {
                time = 0;
                goRight = !goRight;
                gameObject.transform.position = new Vector3(startPosition.x + xDelta, startPosition.y, startPosition.z);
            }
            else
                gameObject.transform.position = new Vector3(nextPositionX, startPosition.y, startPosition.z);
        }
        else
        {
            float nextPositionX = gameObject.transform.position.x - (xDelta / timeToMax) * Time.deltaTime;

            if (nextPositionX <= startPosition.x - xDelta)
            {
                time = 0;
                goRight = !goRight;
                gameObject.transform.position = new Vector3(startPosition.x - xDelta, startPosition.y, startPosition.z);
            }
            else
                gameObject.transform.position = new Vector3(nextPositionX, startPosition.y, startPosition.z);
        }
            

            
    }
}
