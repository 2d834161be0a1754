/*
 * Holds an inspector-assigned array of GameObjects and has no behaviour of its own.
 */
using UnityEngine;

public class QuickSelect : MonoBehaviour {

    public GameObject[] sel;
}
