/*
 * Copies this object's world x onto posToChange every frame, leaving that transform's y and z
 * unchanged.
 */
using UnityEngine;

public class SetXPos : MonoBehaviour
{

    [SerializeField]
    private Transform posToChange;

    void Update()
    {
        var pos = posToChange.position;
        pos.x = gameObject.transform.position.x;
        posToChange.position = pos;
    }
}
