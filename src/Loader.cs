/*
 * Runs the startup screen. It survives the scene change, initializes notifications, network
 * checking, the config download and the session count, and applies the saved quality level. It
 * then waits for the privacy popup to close, loads MainMenu, may show an entry interstitial, and
 * destroys itself. Touch input is blocked from Start until OnDestroy, and loaderDone is set just
 * before destruction.
 */
using System.Collections;
using MIVEFEN.Localization;
using MIVEFEN.MoPubLib;
using MIVEFEN.Other.Info;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour
{
    //FIELDS: *************************************************************************************
    public GameObject wheelObject;
    public GameObject loaderObject;
    public Camera interfaceCamera;
    private float speed = 200.0f;

    private bool loading = false;
    private bool privacyClosed = false;

    public float adLoadTimeout = 20f;

    //UNITY METHODS: ******************************************************************************
    void Awake()
    {
        // Needed because the Load coroutine keeps running after MainMenu replaces this scene.
        DontDestroyOnLoad(gameObject);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Notifications.Init();
        Notifications.RemoveNotification(0);
        NetworkChecker.Init();
        ConfigDownloader.Init();
        ConfigDownloader.instance.DownloadConfiguration();
        Global.IncreaseSessionCount();
        PrivacyPolicy.onClosed += OnClose;
        // Saved options 0, 1 and 2 map to quality levels 0, 2 and 4; any other value keeps the
        // current level.
        switch (PlayerPrefs.GetInt("graphics", 0))
        {
            case 0:
                QualitySettings.SetQualityLevel(0, false);
                break;
            case 1:
                QualitySettings.SetQualityLevel(2, false);
                break;
            case 2:
                QualitySettings.SetQualityLevel(4, false);
                break;
        }
    }

    void Start()
    {
        Global.SetLastActivity();
        StartCoroutine("Load");
        StartCoroutine(RotateWheel());
        TouchManager.instance.SetScreenData(interfaceCamera);
        TouchManager.instance.blockTouch = true;
    }

    IEnumerator Load()
    {
        loading = true;
        while (!privacyClosed) { yield return null; }
       
        AsyncOperation asyncOp = SceneManager.LoadSceneAsync("MainMenu");
        // While activation is held back, Unity stops progress at 0.9 until activation is allowed.
        asyncOp.allowSceneActivation = false;
        while (asyncOp.progress < 0.9f)
        {
            yield return null;
        }
        asyncOp.allowSceneActivation = true;
        while (!asyncOp.isDone)
            yield return null;
        yield return StartCoroutine("WaitForInterstitialCache");
    }

    IEnumerator WaitForInterstitialCache()
    {
        float timeout = adLoadTimeout;

        // This wait has no timeout; adLoadTimeout only bounds the show attempts below.
        while (!TSVManager.instance.IsAdManagementReady)
            yield return null;

        // An entry ad is tried only when ads are allowed and the session count has reached the
        // configured threshold.
        bool showEntry = Global.CanShowAds && Global.SessionsCount >= TSVManager.instance.EntrySessionCounter;

        AdManager.Instance.Init();
        while (showEntry && timeout > 0f)
        {
            if (AdManager.TryShowEntryInterstitial())
            {
                yield return new WaitForSeconds(1f);
                break;
            }

            // Frame time is subtracted only after failed attempts; after a success, one second
            // passes before the loader finishes.
            timeout -= Time.deltaTime;
            yield return null;
        }

        Global.loaderDone = true;
        Destroy(gameObject);
    }

    private void OnClose(bool b)
    {
        privacyClosed = true;
    }


    private void OnDestroy()
    {
        TouchManager.instance.blockTouch = false;
        MIVEFEN.Other.Info.PrivacyPolicy.onClosed -= OnClose;
    }

    IEnumerator RotateWheel()
    {
        while (true)
        {
            Vector3 eulers = wheelObject.transform.localEulerAngles;
            eulers.z -= 45;
            wheelObject.transform.localEulerAngles = eulers;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
