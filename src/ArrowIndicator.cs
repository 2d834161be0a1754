/*
 * Turns a gauge needle about its local z axis to show the player car's speed, RPM or gear as a
 * fraction of its maximum. Start reads the maxima and gear count from GameController's player
 * object once, and each Update maps the chosen reading linearly between _MinAngle and _MaxAngle.
 */
using UnityEngine;

public class ArrowIndicator : MonoBehaviour
{
    private enum ValueRefference
    {
        SPEED,
        RPM,
        GEAR
    }

    [SerializeField]
    private ValueRefference _ValueRefference;

    [SerializeField]
    private float _MinAngle;

    [SerializeField]
    private float _MaxAngle;

    private Transform _Transform;
    private Vector3 _Rotation;
    private float _Magnitude;
    private float _MaxSpeed;
    private int _GearsCount;
    private float _RotateAngle;
    private float _MaxRPM = 5000f;

    private void Awake()
    {
        _Transform = transform;
    }

    private void Start()
    {
        // Keeps the starting x and y angles, because only z is rewritten each frame.
        _Rotation = _Transform.localEulerAngles;
        _Magnitude = _MaxAngle - _MinAngle;
        _MaxSpeed = GameController.instance.playerObj.MaxSpeed;
        _GearsCount = GameController.instance.playerObj.gears.Length;
        _MaxRPM = GameController.instance.playerObj.MaxRPM;
    }

    private void Update()
    {
        switch (_ValueRefference)
        {
            case ValueRefference.SPEED:
                {
                    _RotateAngle = GameController.instance.playerObj.currentSpeed / _MaxSpeed;
                    break;
                }
            case ValueRefference.RPM:
                {
                    _RotateAngle = GameController.instance.playerObj.CurrentRPM / _MaxRPM;
                    break;
                }
            case ValueRefference.GEAR:
                {
                    _RotateAngle = GameController.instance.playerObj.GetCurrentGear() / (float)_GearsCount;
                    break;
                }
        }
        // With _MinAngle 30, _MaxAngle 150 and a speed of 100 out of 200, the ratio 0.5 gives z =
        // 30 + 0.5 * 120 = 90; nothing clamps the ratio, so a reading above its maximum turns the
        // needle past _MaxAngle.
        _Rotation.z = _MinAngle + _RotateAngle * _Magnitude;
        _Transform.localEulerAngles = _Rotation;
    }
}
