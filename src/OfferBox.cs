/*
 * Shows the starter pack offer with a live countdown while StarterPack.CurrentPack exists, and
 * otherwise hides the offer container. While enabled, a repeating Shake first bobs the container
 * up and down once and then rocks it around z once. OnDisable stops both the repeating shake and
 * the countdown.
 */
using UnityEngine;
using System.Collections;
using System;

public class OfferBox : MonoBehaviour {
    [SerializeField]
    private TextMesh _Timer;
    [SerializeField]
    private GameObject _Container;

    private Vector3 _StartPos;

    private void Start() {
        // Rest position that Move bobs around; it is taken in Start, so it is only read once.
        _StartPos = _Container.transform.localPosition;
    }

    private void OnEnable() {
        if (StarterPack.CurrentPack != null) {
            _Container.SetActive(true);
            // First shake after 5 s, then every 15 s; CountDown is started by name so
            // StopCoroutine("CountDown") in OnDisable can stop it.
            InvokeRepeating("Shake", 5.0f, 15.0f);
            StartCoroutine("CountDown");
        }
        else {
            _Container.SetActive(false);
        }
    }

    private void OnDisable() {
        CancelInvoke("Shake");
        StopCoroutine("CountDown");
    }

    public void Shake() {
        // Coroutines cannot start on an inactive GameObject, so the shake is skipped then.
        if (gameObject.activeSelf) {
            StartCoroutine(MoveAndShake());
        }
    }

    private IEnumerator MoveAndShake() {
        // Waits for the bob to finish, then starts the rotation wobble without waiting for it.
        yield return StartCoroutine(Move(_Container.transform, 5.0f, 0.5f));
        StartCoroutine(Shaking(_Container.transform, 3.0f, 1.0f));
    }

    private IEnumerator Move(Transform trans, float delta, float time = 1.0f) {
        Vector3 currPos = _StartPos;
        float step = 0.0f;

        while (step < 2 * Mathf.PI) {
            // One full sine cycle takes time seconds, e.g. time 0.5 adds 4π·dt per frame, about 30
            // frames at 60 fps; the last step overshoots 2π slightly, so the end position is only
            // near the start.
            step += (2.0f * Mathf.PI / time) * Time.deltaTime;
            currPos.y = _StartPos.y + Mathf.Sin(step) * delta;
            trans.localPosition = currPos;
            yield return null;
        }
    }

    private IEnumerator Shaking(Transform trans, float angle = 3.0f, float time = 1.0f) {

        Quaternion currentRotation = trans.localRotation;
        Vector3 currentAng = currentRotation.eulerAngles;
        float step = 0.0f;

        while (step < 2 * Mathf.PI) {
            step += (2.0f * Mathf.PI / time) * Time.deltaTime;
            // Only z is replaced, swinging between +angle and -angle around 0, while x and y keep
            // their starting values.
            currentAng.z = Mathf.Sin(step) * angle;
            currentRotation.eulerAngles = currentAng;
            trans.localRotation = currentRotation;
            yield return null;
        }
    }

    private IEnumerator CountDown() {
        while (true) {
            TimeSpan span = TSVManager.StarterPack.HideDate - DateTime.Now;
            yield return new WaitForEndOfFrame();
            // Hours are the truncated total, so 26 h 5 min 9 s shows as "26:05:09".
            _Timer.text = string.Format("{0:0}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
            yield return new WaitForSeconds(0.3f);
        }
    }
}
