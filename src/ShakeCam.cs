using UnityEngine;

/// <summary>
/// Shakes the camera holder: while the type is Dual, its transform is offset each frame from where
/// it rests by a random amount within the position and rotation ranges.
/// </summary>
public class ShakeCam : MonoBehaviour
{
    public enum NoiseType { None, Dual }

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
        if (type == NoiseType.None)
        {
            transform.localPosition = restPosition;
            transform.localRotation = restRotation;
            return;
        }
        transform.localPosition = restPosition + Scaled(positionShakeRange);
        transform.localRotation = restRotation * Quaternion.Euler(Scaled(rotationShakeRange));
    }

    static Vector3 Scaled(Vector3 range)
    {
        return new Vector3(Random.Range(-range.x, range.x), Random.Range(-range.y, range.y), Random.Range(-range.z, range.z));
    }
}
