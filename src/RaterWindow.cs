/*
 * Button handlers for the rating window. Each one reports the choice to StandardRater and hides
 * the window, and the two rating choices then show a thanks popup.
 */
using UnityEngine;
using MIVEFEN.Rater.Standard;

public class RaterWindow : MonoBehaviour {

    void RateHigh()
    {
        StandardRater.Instance.HighAction();
        this.gameObject.SetActive(false);

        // Invoke finds ShowThanks by name after the delay, so that method must keep its name.
        Invoke("ShowThanks", 1);
    }

    void RateLow()
    {
        StandardRater.Instance.LowAction();
        this.gameObject.SetActive(false);

        Invoke("ShowThanks", 0.5f);
    }

    /// <summary>
    /// Choosing later shows no thanks popup.
    /// </summary>
    public void RateLater()
    {
        StandardRater.Instance.NoAction();
        this.gameObject.SetActive(false);
    }

    void ShowThanks()
    {
        MenuController.instance.ShowOneButtonPopup("THANK YOU FOR YOUR FEEDBACK", "OK", MenuController.instance.CloseOneButtonPopup);
    }
}
