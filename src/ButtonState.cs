using UnityEngine;

/// <summary>
/// Shows a blocker on a game mode button when its mode is the current one
/// </summary>
public class ButtonState : MonoBehaviour
{
	[SerializeField]
	private Color _ActiveColor;

	[SerializeField]
	private Color _InactiveColor;

	public GameObject block;

	[SerializeField]
	private Global.PlayModeType _DeactivateInMode;

	[SerializeField]
	private SpriteRenderer _SR;

	private void OnEnable()
	{
		// The block is only ever turned on here, so it stays visible after the mode changes until
		// something else hides it.
		if(Global.playModeType == _DeactivateInMode)
		{
			block.SetActive(true);
		}
	}
}
