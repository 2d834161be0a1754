/*
 * Slides a fuel timer panel into view and back, but only when the configuration has fuel enabled.
 * _Visible blocks repeated calls in the same direction.
 */
using UnityEngine;


public class GasTimerSlider : MonoBehaviour
{

    bool _Visible;
    private static Vector3 posOut = new Vector3(45.2f, 337.0f, -16.0f);

    public void SlideIn(float time = 1.0f)
    {
        if (ConfigurationManager.Instance.configuration.fuelAvailable == false)
            return;

        if (_Visible) return;
        gameObject.SetActive(true);
        // The panel first snaps to a fixed start position, then moves down 42.4 units over the
        // given time.
        transform.localPosition = posOut;
        iTween.MoveBy(gameObject, new Vector3(0, -42.4f, 0), time);
        _Visible = true;
    }

    public void SlideOut(float time = 1.0f)
    {
        if (!_Visible) return;
        iTween.MoveBy(gameObject, new Vector3(0, 42.4f, 0), time);
        _Visible = false;
        gameObject.SetActive(false);
    }
}
