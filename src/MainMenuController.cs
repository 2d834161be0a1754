/*
 * Handles the main menu's social buttons. Leaderboards and achievements need a connection and a
 * signed-in session; without a session, a sign-in is started and a pending flag lets Update open
 * the screen once sign-in completes. The social button opens an external page, and the next resume
 * of the app pays a one-time cash reward recorded in PlayerPrefs.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    public GameObject twitterButton;
    private bool showLeaderBoards = false;
    private bool showAchievments = false;
    private bool twitterShowed = false;

    void Start()
    {
        // A stored 1 means the reward was already paid, so the button stays hidden.
        if (PlayerPrefs.GetInt("twitter", 0) == 1)
        {
            twitterButton.SetActive(false);
        }
    }

    void LeaderBoards()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            string text = "NO INTERNET";
            MenuController.instance.ShowOneButtonPopup(text, "BACK", MenuController.instance.CloseOneButtonPopup);
        }
        else if (GPSManager.instance.IsLoggedIn())
        {
            GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.Current);
        }
        else
        {
            GPSManager.instance.LogIn(false);
            // Update polls this flag every frame until sign-in succeeds; a failed sign-in leaves
            // it set.
            showLeaderBoards = true;
        }
    }

    void Achievments()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            string text = "NO INTERNET";
            MenuController.instance.ShowOneButtonPopup(text, "BACK", MenuController.instance.CloseOneButtonPopup);
        }
        else if (GPSManager.instance.IsLoggedIn())
        {
            GPSManager.instance.OpenAchievments();
        }
        else
        {
            GPSManager.instance.LogIn(false);
            showAchievments = true;
        }
    }

    void Rate()
    {
        RaterManager.instance.raterWindow.SetActive(true);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Resuming after the page was opened pays 1000 soft currency and stores the flag so the
        // reward is not offered again. It also clears twitterShowed so later resumes pay nothing.
        if (!pauseStatus && twitterShowed)
        {
            int amount = 1000;
            ShopManager.instance.CreditBalance(amount, ShopManager.CurrencyType.soft);
            MenuController.instance.UpdateMoney();
            string showPopupText = "CONGRATULATIONS!\nYOU HAVE WON ";
            showPopupText += amount.ToString();
            showPopupText += " CASH";
            MenuController.instance.ShowOneButtonPopup(showPopupText, "BACK", MenuController.instance.CloseOneButtonPopup);
            PlayerPrefs.SetInt("twitter", 1);
            twitterButton.SetActive(false);
            twitterShowed = false;
        }
    }

    void Twitter()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            string text = "NO INTERNET";
            MenuController.instance.ShowOneButtonPopup(text, "BACK", MenuController.instance.CloseOneButtonPopup);
        }
        else
        {
            Application.OpenURL("https://twitter.com/tbullgames");
            // This is set only when a connection exists, so offline taps earn nothing.
            twitterShowed = true;
        }
    }

    private void Update()
    {
        if (showLeaderBoards)
        {
            if (GPSManager.instance.IsLoggedIn())
            {
                showLeaderBoards = false;
                GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.Current);
            }
        }

        if (showAchievments)
        {
            if (GPSManager.instance.IsLoggedIn())
            {
                showAchievments = false;
                GPSManager.instance.OpenAchievments();
            }
        }
    }
}
