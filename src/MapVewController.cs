/*
 * Places a scrolling map so the current stage's pin is in view and keeps the vertical scroll
 * following a curve over the horizontal scroll. On enable, ScrollToSelectedPin turns the pin's
 * world x into a normalized horizontal position between the start and end markers and sets the
 * vertical position from _verticalPosition. OnBeginDrag stops the vertical easing while the user
 * drags; OnEndDrag restarts it, and Update eases the vertical position back onto the curve over
 * about 1/_resetingSpeed seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;

public class MapVewController : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    private ScrollRect _targetScroll;

    [SerializeField]
    private AnimationCurve _verticalPosition;

    [SerializeField]
    private RectTransform _pinsStartPos;

    public float horizontalStart
    {
        get { return _pinsStartPos.position.x; }
    }

    [SerializeField]
    private RectTransform _pinsEndPos;

    public float horizontalEnd
    {
        get { return _pinsEndPos.position.x; }
    }

    [SerializeField]
    private List<StageController> _pinsToIgnoreAndSetTo0;
    [SerializeField]
    private List<StageController> _pinsToIgnoreAndSetTo1;

    /// <summary>
    /// Lerp factor for the easing; OnEndDrag resets it to 0 and Update grows it.
    /// </summary>
    private float resetingTime;
    [SerializeField]
    private float _resetingSpeed = 1f;
    /// <summary>
    /// Starts true, so the easing also runs right after the component starts.
    /// </summary>
    private bool resetingVerticalPos = true;
    
    /// <summary>
    /// Clamps the vertical position to a band chosen by the horizontal position; for example, at
    /// horizontal 0.5 the band is 0 to 0.9, so 0.95 becomes 0.9, and from 0.9 on the lower bound
    /// rises to 0.3.
    /// </summary>
    public void ClampVerticalPos(Vector2 pos)
    {
        float currentHorizontalPos = _targetScroll.horizontalNormalizedPosition;
        float currentVerticalPos = _targetScroll.verticalNormalizedPosition;
        if (currentHorizontalPos < 0.2f)
        {
            _targetScroll.verticalNormalizedPosition = Mathf.Clamp(currentVerticalPos, 0, 0.7f);
        }
        else if (currentHorizontalPos < 0.4f)
        {
            _targetScroll.verticalNormalizedPosition = Mathf.Clamp(currentVerticalPos, 0, 0.8f);
        }
        else if (currentHorizontalPos < 0.6f)
        {
            _targetScroll.verticalNormalizedPosition = Mathf.Clamp(currentVerticalPos, 0, 0.9f);
        }
        else if (currentHorizontalPos < 0.9f)
        {
            _targetScroll.verticalNormalizedPosition = Mathf.Clamp(currentVerticalPos, 0.1f, 1f);

        }
        else
        {
            _targetScroll.verticalNormalizedPosition = Mathf.Clamp(currentVerticalPos, 0.3f, 1f);
        }
    }

    public void OnBeginDrag(PointerEventData pointerData)
    {
        resetingVerticalPos = false;
    }

    public void OnEndDrag(PointerEventData pointerData)
    {
        resetingVerticalPos = true;
        resetingTime = 0;
    }

    // Use this for initialization
    void OnEnable()
    {
        StartCoroutine(ScrollToSelectedPin());
    }

    IEnumerator ScrollToSelectedPin()
    {
        // If no pin matches the current stage, the target stays at the start marker and the scroll
        // goes to 0.
        var horizontalTarget = horizontalStart;
        var pins = FindObjectsOfType<StageController>();
        // Only the current stage's pin counts; an ignored one scrolls to the start or the end.
        foreach (var pin in pins)
        {
            if (pin.StageID != StageController.s_currentStageID) continue;
            if (_pinsToIgnoreAndSetTo0.Contains(pin))
            {
                horizontalTarget = horizontalStart;
                break;
            }
            if (_pinsToIgnoreAndSetTo1.Contains(pin))
            {
                // The offset is one world unit, placing the target just short of the end marker.
                horizontalTarget = horizontalEnd - 1;
                break;
            }
            if (pin.StageID == StageController.s_currentStageID)
            {
                horizontalTarget = pin.transform.position.x;
                break;
            }
        }

        // Example: start x 0, end x 200 and pin x 50 give 50 / 200 = 0.25; the distances are
        // absolute, so the result is never negative.
        var fromStartToEnd = Mathf.Abs(horizontalEnd - horizontalStart);
        var fromStartToTarget = Mathf.Abs(horizontalTarget - horizontalStart);
        var normalizedTargetToEnd = fromStartToTarget / fromStartToEnd;
        
        _targetScroll.horizontalNormalizedPosition = normalizedTargetToEnd;

        // The vertical position is read off the curve at the new horizontal value, so the two
        // scroll axes start out in step.
        _targetScroll.verticalNormalizedPosition = _verticalPosition.Evaluate(_targetScroll.horizontalNormalizedPosition);


        yield return new WaitForSeconds(0.1f);
    }
    // Update is called once per frame
    void Update()
    {
        if (resetingVerticalPos)
        {
            resetingTime += Time.deltaTime * _resetingSpeed;
            // Each frame lerps from the current value with a growing factor, so the approach
            // speeds up and lands on the curve once the factor reaches 1.
            _targetScroll.verticalNormalizedPosition = Mathf.Lerp(_targetScroll.verticalNormalizedPosition, _verticalPosition.Evaluate(_targetScroll.horizontalNormalizedPosition), resetingTime);
            if (resetingTime > 1)
                resetingVerticalPos = false;
        }
    }
}
