/*
 * Shows a privacy policy text until it has been closed once. A PlayerPrefs marker records that
 * close, and Start or Show close the object at once when the marker is set. Show probes
 * connectivity, then either downloads the text with a progress bar or falls back to the bundled
 * PrivacyPolicy text resource. ParseData splits that text into paragraph objects under
 * contentRect. Close raises onClosed, stores the marker and destroys the object, and other scripts
 * can wait on the static onShow and onClosed events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MIVEFEN.Other.Info
{
    public class PrivacyPolicy : MonoBehaviour
    {
        [Space(30), Header("Privacy policy plugin By Sample Studio"), Header("Version 1.2.1")]

        public bool persistent;

        public Text initialTextObject;
        public Text errorTextObject;
        public Button startButton;
        public Scrollbar progressBar;

        public RectTransform contentRect;

        public StoppableScroll stoppableScroll;
        public GameObject paragraphPrefab;
        public Scrollbar scroll;

        private float sumHeight;

        public Vector2 scrollRectSize;

        public Vector2 scrollrectPosition;

        private RectTransform[] paragraphsObjs;

        public float[] sizes;
        public int currentMin;
        public int currentMax;

        private string textErrorConnection = "No internet connection.";
        private string textErrorUnexpected = "Unexpected error occurred.";
        private string url = "http://marketing.example/privacy_policy.txt";

        private string playerPrefsMarker = "smigielko";

        /// <summary>
        /// The events are static, so each subscriber stays referenced until it removes its own
        /// handler.
        /// </summary>
        public static event Action<bool> onClosed;

        public static event Action<bool> onShow;

        private void Awake()
        {
            if (persistent)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        private void Start()
        {
            if (CheckPrefs())
            {
                Close();
                return;
            }
        }

        public void Close()
        {
            // onClosed always passes true and is raised before the marker is written and the
            // object destroyed.
            if(onClosed != null)
            {
                onClosed(true);
            }

            SetPrefs();
            Destroy(gameObject);
        }

        public void Show()
        {
            // onShow fires even when the marker is already set, so listeners then see onShow
            // followed at once by onClosed.
            if (onShow != null)
            {
                onShow(true);
            }

            if (CheckPrefs())
            {
                Close();
                return;
            }

            startButton.gameObject.SetActive(false);

            // The lambda runs only after the probe request finishes, in a later frame.
            StartCoroutine(CheckConnection(connection =>
            {
                if (connection)
                {
                    DownloadData();
                }
                else
                {
                    startButton.gameObject.SetActive(false);
                    initialTextObject.gameObject.SetActive(false);
                    // Offline, the text comes from the PrivacyPolicy TextAsset in Resources
                    // instead of the download.
                    StartCoroutine(ParseData((Resources.Load("PrivacyPolicy") as TextAsset).text));
                }
            }));
        }

        private bool CheckPrefs()
        {
            // GetInt returns 0 for a missing key, so any non-zero value means the policy was
            // closed before.
            if (PlayerPrefs.GetInt(playerPrefsMarker) != 0)
            {
                return true;
            }

            return false;
        }

        private void SetPrefs()
        {
            // Writes and saves only the first time, so repeated closes do not rewrite PlayerPrefs.
            if (PlayerPrefs.GetInt(playerPrefsMarker, 0) == 0)
            {
                PlayerPrefs.SetInt(playerPrefsMarker, 1);
                PlayerPrefs.Save();
            }
        }

        private IEnumerator CheckConnection(Action<bool> callback)
        {
            var www = new WWW("http://google.com");
            yield return www;

            // Any request error counts as no connection.
            if (www.error != null)
            {
                callback(false);
            }
            else
            {
                callback(true);
            }
        }

        private void DownloadData()
        {
            StartCoroutine(Download((data, error) =>
            {
                if (!error)
                {
                    StartCoroutine(ParseData(data));
                }
                else
                {
                    errorTextObject.gameObject.SetActive(true);
                    initialTextObject.gameObject.SetActive(false);
                    // The downloaded error message is not shown; the user sees the generic
                    // unexpected-error text.
                    errorTextObject.text = textErrorUnexpected;
                }
            }));
        }

        private IEnumerator Download(Action<string, bool> callback)
        {
            var www = new WWW(url);

            progressBar.gameObject.SetActive(true);
            startButton.gameObject.SetActive(false);
            initialTextObject.gameObject.SetActive(false);

            while (!www.isDone)
            {
                // Polled once per frame; Clamp01 keeps the bar size within 0 to 1.
                progressBar.size = Mathf.Clamp01(www.progress);
                yield return null;
            }

            progressBar.gameObject.SetActive(false);

            if (!string.IsNullOrEmpty(www.error))
            {
                // The string argument carries the error message when the flag is true, and the
                // policy text otherwise.
                callback(www.error, true);
            }
            else
            {
                callback(www.text, false);
            }
        }

        private IEnumerator ParseData(string dataToParse)
        {
            // Splits on blank lines written as CRLF, CR or LF pairs. None keeps empty entries, so
            // "a\n\n\n\nb" yields "a", "" and "b", and the empty entry still gets its own
            // paragraph object.
            var paragraphs = dataToParse.Split(new string[] { "\r\n\r\n", "\r\r", "\n\n" }, StringSplitOptions.None);

            paragraphsObjs = new RectTransform[paragraphs.Length];
            sizes = new float[paragraphs.Length];

            for (int i = 0; i < paragraphs.Length; i++)
            {
                var go = Instantiate(paragraphPrefab);
                var goText = go.GetComponent<Text>();

                goText.text = paragraphs[i];

                go.transform.SetParent(contentRect, false);

                paragraphsObjs[i] = go.GetComponent<RectTransform>();

                sizes[i] = go.GetComponent<RectTransform>().sizeDelta.y;
                sumHeight += sizes[i];

                // Yields after paragraphs 0, 10, 20 and so on, spreading instantiation over
                // frames; 25 paragraphs take three yields.
                if (i % 10 == 0)
                {
                    yield return null;
                }
            }

            contentRect.gameObject.SetActive(true);
            scroll.gameObject.SetActive(true);

            // Forces a layout pass so contentRect.sizeDelta includes the new paragraphs before the
            // offset below uses it.
            Canvas.ForceUpdateCanvases();

            var startPosition = contentRect.anchoredPosition;
            // Moves the content down by half its height; e.g. height 2000 lowers the anchored y by
            // 1000.
            startPosition.y -= contentRect.sizeDelta.y / 2;
            contentRect.anchoredPosition = startPosition;
        }

        private void Update()
        {
            // Escape, which Unity also reports for the Android back button, closes the policy as
            // if accepted.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Close();
            }
        }
    }
}
