/*
 * Spreads the lane transforms along local z, one line width apart and centred on the third
 * element, keeping their x and y.
 */
using UnityEngine;

public class LinesController : MonoBehaviour {
    
    [SerializeField]
    private Transform[] _Lines;
    private float _LineWidth;
    private Vector3 _Position = Vector3.zero;

    private void Start () {
        _LineWidth = TSVManager.instance.LineWidth((int)Global.sceneType);
        for (int i = 0; i < _Lines.Length; i++)
        {
            _Position = _Lines[i].localPosition;
            // With width 3 and five lines, z becomes -6, -3, 0, 3, 6.
            _Position.z = (i - 2) * _LineWidth;
            _Lines[i].localPosition = _Position;
        }
    }
}
