// Stand-in for the studio's MoPub ad library (MIVEFEN.MoPubLib): the entry loader. It loads the next
// scene, waits up to the timeout for the entry interstitial, then calls the done callback.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MIVEFEN.MoPubLib
{
    public class LoaderBase<T> : MonoBehaviour where T : LoaderBase<T>
    {
        Action onDone;
        float adLoadTimeout;
        string nextSceneName;
        bool autoShowEntryInterstitial;

        public void SetEntryParameters(Action onDone, float adLoadTimeout, string nextSceneName, bool autoShowEntryInterstitial)
        {
            this.onDone = onDone;
            this.adLoadTimeout = adLoadTimeout;
            this.nextSceneName = nextSceneName;
            this.autoShowEntryInterstitial = autoShowEntryInterstitial;
        }

        IEnumerator StartLoading()
        {
            AsyncOperation op = SceneManager.LoadSceneAsync(nextSceneName);
            while (!op.isDone) yield return null;
            float timeLeft = adLoadTimeout;
            while (autoShowEntryInterstitial && timeLeft > 0f)
            {
                if (AdNetwork.tryShowEntry != null && AdNetwork.tryShowEntry()) break;
                timeLeft -= Time.deltaTime;
                yield return null;
            }
            onDone?.Invoke();
        }
    }
}
