/*
 * Shows a spinning wheel while Global.loadingOperation runs. Once that operation is done, it frees
 * unused assets and starts loading Global.sceneToLoad, and when that scene is MainMenu it may show
 * an in-game interstitial.
 */
using System.Collections;
using MIVEFEN.MoPubLib;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoaderScene : MonoBehaviour
{
    //FIELDS: *************************************************************************************
    public GameObject wheelObject;
    private float speed = 200.0f;
    private bool onlyOnce = false;

    //UNITY METHODS: ******************************************************************************
    void Start()
    {
        StartCoroutine(RotateWheel());
    }

    void Update()
    {
        if (!onlyOnce && Global.loadingOperation != null && Global.loadingOperation.isDone)
        {
            Resources.UnloadUnusedAssets();
            SceneManager.LoadSceneAsync(Global.sceneToLoad);
            // Update keeps seeing the same finished operation, so this flag stops it from starting
            // the load a second time.
            onlyOnce = true;

            //SHOW INGAME AD!!

            if (Global.sceneToLoad == "MainMenu")
            {
                if (AdManager.CanShowIngameAd())
                {
                    AdManager.InterstitialShownEvent += WatchedVideo;
                    AdManager.ShowInGameInterstitial();
                }
            }
        }
    }

    /// <summary>
    /// The handler unsubscribes itself so it runs once per shown ad. It then sets the next ad
    /// IngameRotationCounter gameplays ahead: with a counter of 4 and a rotation of 3, the next ad
    /// is due at 7.
    /// </summary>
    private void WatchedVideo()
    {
        AdManager.InterstitialShownEvent -= WatchedVideo;
        ShowResultsOrVideo.s_ShowAdGamplayCount = ShowResultsOrVideo.s_GameplayCounter + TSVManager.instance.IngameRotationCounter;//TSVManager.rotationCounter needed after gameplay start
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
