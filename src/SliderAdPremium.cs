/*
 * Slides an ad panel in from the right and back out with iTween tweens, and only while AdManager
 * reports a connection. The _Visible flag stops a second slide-in or slide-out from stacking extra
 * movement. The offsets depend on whether the active scene has build index 1 and on whether the
 * screen ratio is below 1.5. SlideOut moves by the negation of the same offsets and stops the
 * shine effect that SlideIn starts.
 */
using UnityEngine;
using MIVEFEN.MoPubLib;

public class SliderAdPremium : MonoBehaviour
{
    public GameObject gas;
    public GameObject hard;
    public TextMesh txt;
    public ShineAdButton sliderShine;
    private bool _Visible = false;

    static Vector3 posSliderAdOut = new Vector3(1024f, 341f, 2f);
    static Vector3 posShow = new Vector3(319.8f, 341f, 2f);

    public void SlideIn(float time =1)
    {
        if (AdManager.IsConnected())
        {
            if (_Visible) return;
            
            // Each slide-in first resets the panel to its off-screen start, so repeated in/out
            // cycles don't drift.
            transform.localPosition = posSliderAdOut;

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1)
            {
                if (Global.GetScreenRatio() < 1.5f)
                {
                    iTween.MoveBy(gameObject, new Vector3(-535, 0, 0), time);
                }
                else
                {
                    iTween.MoveBy(gameObject, new Vector3(-620, 0, 0), time);

                }

            }
            else
            {
                // Outside scene 1 the panel sits 352 units lower before it slides in.
                transform.localPosition -= new Vector3(0, 352, 0);
                if (Global.GetScreenRatio() < 1.5f)
                {
                    iTween.MoveBy(gameObject, new Vector3(-636, 0, 0), time);
                }
                else
                {
                    iTween.MoveBy(gameObject, new Vector3(-536, 0, 0), time);
                }
            }

            sliderShine.StartShining();

            _Visible = true;
        }
        else
        {
            // Without a connection the panel is pulled out if it is currently shown.
            SlideOut();
        }

    }

    public void SlideOut(float time = 1)
    {
        if (!_Visible)
            return;

        Vector3 initPos = transform.localPosition;

        transform.localPosition = initPos;

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1)
        {
            if (Global.GetScreenRatio() < 1.5f)
            {
                iTween.MoveBy(gameObject, new Vector3(535, 0, 0), time);
            }
            else
            {
                iTween.MoveBy(gameObject, new Vector3(620, 0, 0), time);
            }

        }
        else
        {
            if (Global.GetScreenRatio() < 1.5f)
            {
                iTween.MoveBy(gameObject, new Vector3(636, 0, 0), time);
            }
            else
            {
                iTween.MoveBy(gameObject, new Vector3(536, 0, 0), time);
            }
        }

        sliderShine.StopShining();
        _Visible = false;
    }

    public void SlideOutImmediately()
    {
        _Visible = false;
        // This hides the panel at once with no tween by deactivating the whole object.
        gameObject.SetActive(false);
    }
}
