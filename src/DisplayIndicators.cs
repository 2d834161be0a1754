/*
 * Mirrors the player state from GameController onto a dashboard after each frame's updates. Speed,
 * distance and gear are shown as text, and a row of sprite dots is lit in proportion to the speed
 * ratio. Two editor context-menu commands build that row. "Create Dots" clones the first dot along
 * a curved path, and "Fill Array" collects the container's children into the renderer array that
 * SetSpeed toggles every frame.
 */
using UnityEngine;


[ExecuteInEditMode]
public class DisplayIndicators : MonoBehaviour
{

    [SerializeField] TextMesh _Speed;
    [SerializeField] TextMesh _Distance;
    [SerializeField] TextMesh _Gear;

    [SerializeField] GameObject _FirstDot;
    [SerializeField] GameObject _LastDot;
    [SerializeField] int _Count;

    [SerializeField] Transform _Container;

    [SerializeField] SpriteRenderer[] _SpeedIndicator;


    void LateUpdate()
    {
        // The component also runs in edit mode, where no GameController instance may exist, so
        // nothing is updated until one does.
        if (GameController.instance == null) return;
        _Speed.text = GameController.instance.playerObj.currentSpeed.ToString("000");
        _Distance.text = GameController.instance.distanceTravelled.ToString("00 000");

        _Gear.text = GameController.instance.playerObj.GetCurrentGear().ToString("0");
        SetSpeed(GameController.instance.playerObj.SpeedRatio);
    }

    void SetSpeed(float ratio)
    {
        // The ratio is scaled to the dot count and rounded. With _Count 20 and ratio 0.5, count is
        // 10, so indices 0 to 10 (eleven dots) are enabled. A ratio of 0 still lights index 0.
        int count = Mathf.RoundToInt(ratio * _Count);
        for (int i = 0; i < _SpeedIndicator.Length; i++)
        {
            _SpeedIndicator[i].enabled = (i <= count) ? true : false;
        }
    }

    [ContextMenu("Create Dots")]
    void CreateDots()
    {
        // Each clone steps width/_Count back along the previous dot's right axis and turns by rot.
        // The total turn across all clones is twice the first dot's z angle, so the row bends
        // symmetrically.
        float width = _FirstDot.transform.localPosition.x - _LastDot.transform.localPosition.x;
        float distance = width / _Count;
        float rot = (2 * _FirstDot.transform.localEulerAngles.z) / _Count;

        Transform previousDot = _FirstDot.transform;
        for (int i = 0; i < _Count; i++)
        {
            GameObject dot = Instantiate(_FirstDot);
            dot.transform.SetParent(_Container);
            Vector3 position = previousDot.localPosition;
            position -= previousDot.right * distance;
            dot.transform.localPosition = position;

            Vector3 eulerAngZ = previousDot.localEulerAngles;
            eulerAngZ.z -= rot;
            dot.transform.localEulerAngles = eulerAngZ;

            previousDot = dot.transform;
        }
    }

    [ContextMenu("Fill Array")]
    void FillArray()
    {
        // The array holds _Count + 2 renderers, filled in the container's child order. The
        // container must hold no more children than that.
        _SpeedIndicator = new SpriteRenderer[_Count + 2];
        int i = 0;
        foreach (Transform t in _Container)
        {
            _SpeedIndicator[i] = t.GetComponent<SpriteRenderer>();
            i++;
        }
    }
}
