/*
 * Gives an object a heartbeat. While enabled, it punch-scales by _ScaleMod over _Time, first after
 * _Delay seconds and then every _Interval. Disabling cancels the beat, so re-enabling restarts the
 * schedule.
 */
using UnityEngine;

public class HeartBit : MonoBehaviour
{
    [SerializeField]
    Vector3 _ScaleMod = new Vector3(0.1f, 0.1f, 0);
    [SerializeField]
    float _Delay = 1f;
    [SerializeField]
    float _Time = 1f;
    [SerializeField]
    float _Interval = 5f;


    void OnEnable()
    {
        InvokeRepeating("Beat", _Delay, _Interval);
    }

    void Beat()
    {
        iTween.PunchScale(gameObject, _ScaleMod, _Time);
    }

    void OnDisable()
    {
        CancelInvoke("Beat");
    }
}
