/*
 * Repositions this object every frame after the camera has moved. It follows the camera's x at a
 * fixed offset and shifts its height and, optionally, its z with the curved world's current bend.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class PlaneMover : MonoBehaviour {

    [SerializeField]
    private Camera _Camera;
    [SerializeField]
    private bool _MoveLR;
    private Transform _Trans,
                      _CamTrans;
    [SerializeField]
    private Vector3 _InitPos;
    [SerializeField]
    private float _MoveLRFactor = -0.05f,
                  _MoveUDFactor = -30f,
                  _Offset = 179f;
    private Vector3 _CurrentBend;

    private void Start()
    {
        if (_Camera == null)
        {
            _Camera = GameController.instance.carCamera.GetComponent<Camera>();
        }

        _Trans = transform;
        _CamTrans = _Camera.transform;
        _InitPos = _Trans.position;
    }

    private void LateUpdate()
    {
        _CurrentBend = CurveWorldManager.Instance.CurrentBend;

        // For y, the bend is applied to the start height and does not accumulate, so bend.y 0.2
        // with factor -30 gives initial y minus 6. For z, the current z is nudged every frame and
        // clamped to the range -100 to 100.
        _Trans.position = new Vector3(_CamTrans.position.x + _Offset, 
                                  _InitPos.y + _CurrentBend.y * _MoveUDFactor,
                                  _MoveLR ? Mathf.Clamp(_Trans.position.z + _CurrentBend.x * _MoveLRFactor, -100, 100)
                                          : _Trans.position.z);
    }
}
