/*
 * Applies the inspector's sorting layer name and order to this object's MeshRenderer whenever it
 * is enabled, including in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SortingLayerExposer : MonoBehaviour
{
    public int SortingOrder;
    public string SortingLayerName = "Default";

    private void OnEnable()
    {
        this.gameObject.GetComponent<MeshRenderer>().sortingLayerName = SortingLayerName;
        this.gameObject.GetComponent<MeshRenderer>().sortingOrder = SortingOrder;
    }
}
