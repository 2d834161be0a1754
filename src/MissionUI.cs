/*
 * Shows one mission line: its name, "value/condition" progress text, and a tick once value reaches
 * condition. The float overload rounds both values with Mathf.RoundToInt, which sends halves to
 * the even neighbour (2.5 gives 2), before using the int path. A null sprite keeps the current
 * one.
 */
using UnityEngine;


public class MissionUI : MonoBehaviour
{
    [SerializeField]
    private TextMesh _Name;
    [SerializeField]
    private TextMesh _Progress;
    [SerializeField]
    private GameObject _Tick;
    [SerializeField]
    private SpriteRenderer _Sprite;

    public void Set(string name, int condition, int value, Sprite sp)
    {
        if (sp)
        {
            _Sprite.sprite = sp;
        }
        _Name.text = name;

        SetProgess(value, condition);
    }

    public void Set(string name, float condition, float value, Sprite sp)
    {
        Set(name, Mathf.RoundToInt(condition), Mathf.RoundToInt(value), sp);
    }

    public void SetProgess(int value, int condition)
    {
        _Progress.text = string.Format("{0}/{1}", value, condition);
        _Tick.SetActive(value >= condition);
    }
}
