/*
 * Subscribes to PrivacyPolicy.onClosed, and its Start coroutine waits frame by frame until that
 * event has fired.
 */
using UnityEngine;
using System.Collections;

public class Test : MonoBehaviour
{
    private bool privacyClosed;

    private void Awake()
    {
        MIVEFEN.Other.Info.PrivacyPolicy.onClosed += OnClose;
    }

    private IEnumerator Start()
    {
        while (!privacyClosed)
        {
            yield return null;
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing matters because the static event would otherwise keep calling a destroyed
        // object.
        MIVEFEN.Other.Info.PrivacyPolicy.onClosed -= OnClose;
    }

    private void OnClose(bool b)
    {
        privacyClosed = true;
    }
}
