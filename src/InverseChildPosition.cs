/*
 * Each frame moves targetChild by the reverse of this object's movement since the previous frame,
 * which cancels that movement when targetChild is parented to it.
 */
using UnityEngine;

public class InverseChildPosition : MonoBehaviour {
    [SerializeField] private Transform targetChild;

    private Vector3 lastPos;

    private void Start() {
        lastPos = transform.position;
    }

    private void Update() {
        targetChild.position = targetChild.position + (lastPos - transform.position);
        lastPos = transform.position;
    }
}
