/*
 * Lets the player spin the garage camera by dragging: a press stops RotateGarageCam's automatic
 * rotation, each dragged frame turns its camera rotator about Y, and release starts a coasting
 * coroutine that ends by restarting automatic rotation.
 */
using UnityEngine;

public class GarageSlider : MonoBehaviour
{
    //FIELDS: *************************************************************************************
    public Camera cam;
    public RotateGarageCam rotateGarageCam;
    private Vector3 touchVec;
    public bool move;
    private float startX;

    //UNITY METHODS: ******************************************************************************
    private void Start()
    {
    }

    private void OnMouseDown()
    {
        // Stopping by name reaches FinishMove because OnMouseUp starts it by name, so a new press
        // cancels any coasting that is still running.
        StopCoroutine("FinishMove");
        touchVec = Input.mousePosition;
        move = true;
        rotateGarageCam.stopRotating();
        startX = Input.mousePosition.x;
    }

    private void OnMouseUp()
    {
        touchVec = Input.mousePosition;
        move = false;
        StartCoroutine("FinishMove");
    }

    private void Update()
    {
        if (move)
        {
            touchVec = Input.mousePosition;
            // startX is moved to the current x after each turn, so only the movement since the
            // last frame counts: a 30 pixel horizontal move turns the rotator 5 degrees.
            rotateGarageCam.cameraRotator.transform.Rotate(0, (Input.mousePosition.x - startX) / 6, 0);
            startX = Input.mousePosition.x;
        }
    }

    System.Collections.IEnumerator FinishMove()
    {
        //calc last rotate speed
        float rotate = (touchVec.x - startX) / 6;

        if (rotate > 5f)
        {
            rotate = 5f;
        }

        if (rotate < -5f)
        {
            rotate = -5f;
        }

        // Coasting ends at a fiftieth of the starting speed: from 5 degrees, 38 multiplications by
        // 0.9 bring it under 0.1. A speed of exactly zero skips both loops.
        float rotateSlow = rotate / 50;
        if (rotate > 0)
        {
            while (rotate > rotateSlow)
            {
                rotateGarageCam.cameraRotator.transform.Rotate(0, rotate, 0);
                rotate *= 0.9f;

                if (rotate < 0)
                {
                    rotate = 0;
                }

                yield return new WaitForSeconds(0.001f);
            }
        }
        else if (rotate < 0)
        {
            while (rotate < rotateSlow)
            {
                rotateGarageCam.cameraRotator.transform.Rotate(0, rotate, 0);
                rotate *= 0.9f;

                if (rotate > 0)
                {
                    rotate = 0;
                }

                yield return new WaitForSeconds(0.001f);
            }
        }

        rotateGarageCam.startRotating();
    }
}
