/*
 * Swaps a sprite between two images. SetActive waits in a coroutine until Awake has found the
 * renderer, and it needs the object to be active. It does not change _IsActive, so Toggle keeps
 * working from its own state.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
public class ToggleSprite : MonoBehaviour {
	[SerializeField] private Sprite _ActiveSprite;
	[SerializeField] private Sprite _InactiveSprite;
	
	private SpriteRenderer spriteRenderer;
	private bool _IsActive;

	void Awake () {
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}

	public void Toggle() {
		_IsActive = !_IsActive;
		spriteRenderer.sprite = _IsActive ? _ActiveSprite : _InactiveSprite;
	}

	public void SetActive(bool active) {
		StartCoroutine(WaitForInstanceAndSetActive(active));
	}
	
	private IEnumerator WaitForInstanceAndSetActive(bool active) {
		while (spriteRenderer == null) {
			yield return null;
		}
		spriteRenderer.sprite = active ? _ActiveSprite : _InactiveSprite;
	}
	
	/// <summary>
	/// Fills spriteRenderer from the editor's context menu.
	/// </summary>
	[ContextMenu("Set Renderer")]
	private void SetRenderer() {
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}
}
