using UnityEngine;

/// <summary>
/// Shakes the camera holder: each frame its transform is offset from where it rests by a random
/// amount within the ranges, while the type is not None.
/// </summary>
public class ShakeCam : MonoBehaviour
{
    public enum NoiseType { None, Position, Rotation, Dual }

    public Vector3 positionShakeRange;
    public Vector3 rotationShakeRange;
    public NoiseType type = NoiseType.None;

    private Vector3 restPosition;
    private Quaternion restRotation;

    void Awake()
    {
        restPosition = transform.localPosition;
        restRotation = transform.localRotation;
    }

    void LateUpdate()
    {
        bool position = type == NoiseType.Position || type == NoiseType.Dual;
        bool rotation = type == NoiseType.Rotation || type == NoiseType.Dual;
        transform.localPosition = restPosition + (position ? Scaled(positionShakeRange) : Vector3.zero);
        transform.localRotation = restRotation * (rotation ? Quaternion.Euler(Scaled(rotationShakeRange)) : Quaternion.identity);
    }

    static Vector3 Scaled(Vector3 range)
    {
        return new Vector3(Random.Range(-range.x, range.x), Random.Range(-range.y, range.y), Random.Range(-range.z, range.z));
    }
}
