/*
 * Drifts a cloud sprite and its shadow from a random point between two anchors along
 * _moveDirection * _distance, then respawns it with a new sprite, rotation, scale and start point.
 * An outside caller drives it through UpdateExternal. The first call only runs Init, which places
 * the cloud part way along its path. Later calls advance _progress and lerp between the start and
 * end positions.
 */
using UnityEngine;

public class CloudMovement : MonoBehaviour
{
    [SerializeField]
    [Header("Spwans cloud between 2 points")]
    private Transform _startPoint1;

    [SerializeField]
    private Transform _startPoint2;

    [Header("Cloud respawns after reaching distance * move_direction")]
    [SerializeField]
    private float _distance;

    [SerializeField]
    private Vector3 _moveDirection;

    [SerializeField]
    [Header("Current progress in distance, 0 = start, 1 = finish")]
    private float _progress;

    [SerializeField]
    private float _speed = 1f;

    [SerializeField]
    private Sprite[] clouds;

    [SerializeField]
    private SpriteRenderer shadow;

    private float _randSpeed;
    private Vector3 _startPos;
    private Vector3 _startScale;
    private Vector3 _endPos;
    private SpriteRenderer myRenderer;
    private bool inited = false;

    /// <summary>
    /// This counter is shared by every cloud, so successive spawns get sorting orders cycling 7, 8,
    /// 9, 10, 6 and overlap in varying order.
    /// </summary>
    private static int orderInLayerCounter = 6;

    private void RespawnCloud()
    {
        _startPos = RandStartPoint();
        transform.position = _startPos;
        _progress = 0;
        if (clouds.Length > 0)
        {
            var index = Random.Range(0, clouds.Length);
            myRenderer.sprite = clouds[index];
            shadow.sprite = clouds[index];
        }
        SetRandomRotationAndScale();
    }

    private void SetRandomRotationAndScale()
    {
        // The integer overload of Random.Range gives whole degrees from 0 to 359.
        transform.localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        foreach(Transform child in transform)
        { 
            child.position = transform.position - (Vector3.up * 20 + Vector3.right * 20); // move child of 20 sprite unit  toward left bottom
            child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y, 130f); // switch to proper distance from camera
        }
        // Scales from the size captured in Init, so repeated respawns don't compound.
        transform.localScale = _startScale * Random.Range(0.7f, 1.1f);
    }

    private void Init()
    {
        // Must be assigned before RandStartPoint runs, because it sets this renderer's sorting
        // order.
        myRenderer = GetComponent<SpriteRenderer>();
        _startPos = RandStartPoint();
        _startScale = transform.localScale;
        float distance = Vector3.Distance(transform.position, _startPos); // calculate the current distance
        var progress = distance / (_moveDirection * _distance).magnitude; // calculate the current progress
        RespawnCloud();
        _progress = progress;
        _randSpeed = _speed * Random.Range(0.8f, 1.2f);
        _endPos = _startPos + _moveDirection * _distance;
    }

    private Vector3 RandStartPoint()
    {   
        orderInLayerCounter++;
        if (orderInLayerCounter > 10) orderInLayerCounter = 6;  // set in range to have different layering of overlap
        myRenderer.sortingOrder = orderInLayerCounter;
        _startPos = Vector3.Lerp(_startPoint1.position, _startPoint2.position, Random.Range(0f, 1f));  // random position between the start points
        return _startPos;
    }

    public void UpdateExternal()
    {
        if (!inited)
        {
            Init();
            inited = true;
            return;
        }

        // With _speed 1 and a random factor of 0.8 to 1.2, progress grows by 0.08 to 0.12 per
        // second, so a crossing takes about 8 to 12.5 seconds.
        _progress += Time.deltaTime * _randSpeed * 0.1f;  // update current progress
        transform.position = Vector3.Lerp(_startPos, _endPos, _progress);
        if (_progress > 1) RespawnCloud();  // respawn if destination was reached
    }
}
