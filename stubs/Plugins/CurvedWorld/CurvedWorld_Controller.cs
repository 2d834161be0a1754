// Stand-in for the Curved World shader's controller (VacuumShaders): keeps the bend and the pivot.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        public Transform pivotPoint;
        Vector3 bend;

        public Vector3 GetBend() => bend;
        public void SetBend(Vector3 value) { bend = value; }
    }
}
