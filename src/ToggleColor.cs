/*
 * Switches a sprite's color. Toggle flips the stored state, while SetActive and SetColor set a
 * color without updating _IsActive, so a later Toggle starts from the stored state.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ToggleColor : MonoBehaviour {

	[SerializeField] private Color _ActiveColor;
	[SerializeField] private Color _InactiveColor;

	[SerializeField] private SpriteRenderer spriteRenderer;
	private bool _IsActive;

	void Awake () {
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}

	public void Toggle() {
		_IsActive = !_IsActive;
		spriteRenderer.color = _IsActive ? _ActiveColor : _InactiveColor;
	}

	public void SetActive(bool active) {
		spriteRenderer.color = active ? _ActiveColor : _InactiveColor;
	}

    /// <summary>
    /// The false case uses white rather than _InactiveColor.
    /// </summary>
    public void SetColor(bool moreThanOne)
    {
        if (moreThanOne)
        {
            spriteRenderer.color = _ActiveColor;
        }
        else
        {
            spriteRenderer.color = Color.white;
        }
    }

	/// <summary>
	/// Fills the serialized field from the editor's context menu.
	/// </summary>
	[ContextMenu("Set Renderer")]
	private void SetRenderer() {
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}
}
