/*
 * Shows a one-button message popup whose close callback runs when Escape is pressed while the
 * popup is active.
 */
using UnityEngine;
using System;

public class Popup : MonoBehaviour {
    [SerializeField]
    private TextMesh _Message;

    [SerializeField]
    private TextMesh _ButtonText;

    private Action _OnClose;

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) && gameObject.activeInHierarchy ) {
            Hide();
        }
    }

	public void Show(string message, string buttonText = "OK" , Action onShow = null, Action onClose = null) {
        _Message.text = message;
        _ButtonText.text = buttonText;
        // Each call replaces the stored close callback, so only the latest one runs.
        _OnClose = onClose;

        gameObject.SetActive(true);

        if (onShow != null) {
            // onShow runs after the popup has been activated.
            onShow();
        }
    }

    private void Hide() {
        gameObject.SetActive(false);
        if (_OnClose != null) {
            _OnClose();
        }
    }
}
