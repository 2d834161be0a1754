/*
 * Shows a run's distance progress in story mode. Awake registers it with StageController only in
 * story mode and always starts it hidden. SetMidPoints places one marker per time gate along the
 * bar, and SetProgress scales the fill and updates the statistic bar.
 */
using UnityEngine;

public class StageDistance : MonoBehaviour
{
    [SerializeField]
    Transform _Progress;
    [SerializeField]
    Transform _Left;
    [SerializeField]
    Transform _Right;

    [SerializeField]
    GameObject _MidPoint;

    [SerializeField]
    StatisticBar _barProgress;

    private void Awake()
    {
        if(Global.isStoryMode)
            StageController.RegisterDistanceController(this);

        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetMidPoints(float stageDistance, float[] gatesDistances)
    {
        // Each marker's local x is the bar length times the gate's fraction of the stage. For
        // example, a length of 10, a gate at 500 and a stage of 2000 give x = 2.5.
        float lenght = _Right.position.x - _Left.position.x;

        for (int i = 0; i < gatesDistances.Length; i++)
        {
            GameObject midpoint = Instantiate(_MidPoint);
            midpoint.transform.SetParent(transform);
            midpoint.transform.localPosition = new Vector3(lenght * gatesDistances[i] / stageDistance, 0f, -3f);
            midpoint.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            midpoint.SetActive(true);
        }
    }

    public void SetProgress(float percent)
    {
        // The fill's x scale equals the fraction directly, so a value above 1 stretches it past
        // full length.
        _Progress.transform.localScale = new Vector3(percent, 1f, 1f);
        _barProgress.SetValue(percent);
    }
}
