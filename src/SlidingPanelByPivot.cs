/*
 * Slides a UI panel by tweening its RectTransform pivot between a shown and a hidden value.
 * Because the anchored position stays the same, changing the pivot moves the rectangle. Start
 * snaps the panel to its initial state, and later Slide calls animate through iTween, which feeds
 * each intermediate pivot back through MovePivot.
 */
using UnityEngine;

public class SlidingPanelByPivot : MonoBehaviour {

    [SerializeField]
    private Vector2 _pivotWhenShown,
                    _pivotWhenHidden;
    [SerializeField]
    private iTween.EaseType _easeType;
    [SerializeField]
    private bool _shownAtStart;
    private RectTransform _myTransform;
    [SerializeField]
    private float _animationTime = 1;

    /// <summary>
    /// The RectTransform is cached lazily here. The animated branch of Slide reads _myTransform
    /// directly, so it depends on an earlier set, such as Start's instant slide, having filled the
    /// cache.
    /// </summary>
    public Vector2 _pivot
    {
        set
        {
            if (!_myTransform)
            {
                _myTransform = GetComponent<RectTransform>();
            }

            _myTransform.pivot = value;
        }
    }

    void Start()
    {
        if (_shownAtStart)
        {
            Slide(true, true);
        }
        else
        {
            Slide(false, true);
        }
    }

    public void Slide(bool show, bool instant = false)
    {
        Vector2 toPivot = show ? _pivotWhenShown : _pivotWhenHidden;

        if (instant)
        {
            _pivot = toPivot;
        }
        else
        {
            // iTween interpolates the Vector2 from the current pivot and calls the "onupdate"
            // method by name on this object each step.
            iTween.ValueTo(gameObject, iTween.Hash("from", _myTransform.pivot,
                                           "to", toPivot,
                                           "time", _animationTime,
                                           "onupdatetarget", gameObject,
                                           "onupdate", "MovePivot",
                                           "easetype", _easeType));
        }
    }

    /// <summary>
    /// The name and the Vector2 parameter must match the "onupdate" string that iTween uses.
    /// </summary>
    void MovePivot(Vector2 inBetweenPos)
    {
        _pivot = inBetweenPos;
    }

}
