/*
 * Once, in Awake, moves the local x to suit the screen's aspect ratio and then removes this
 * component.
 */
using UnityEngine;

public class UIFloatingElement : MonoBehaviour {

	public Camera cam;
	public UIFloatSide side;
	public UIFloatType type;
	private float designLimit = 1.7777f;

	public enum UIFloatSide {Left, Right};
	public enum UIFloatType {Relative, Proportional};

	void Awake()
	{
		AdjustPosition ();
	}

	public void AdjustPosition()
	{
		Vector3 pos = transform.localPosition;

		if (cam == null) {
			cam = Camera.main;
		}

		// Relative pushes the element outward by (aspect - 1.7777) × orthographicSize. Example:
		// Right, aspect 2.0, size 5 gives x + 1.11. Proportional scales x by aspect / 1.7777.
		if (type == UIFloatType.Relative) {
			float mod = side == UIFloatSide.Left ? -1 : 1;
			float deltaPos = UIRange * mod;
			pos.x = transform.localPosition.x +
				(-designLimit * mod + deltaPos) * cam.orthographicSize;
		} else {
			pos.x = transform.localPosition.x / designLimit * UIRange;
		}

		transform.localPosition = pos;
		Destroy (this);
	}

	/// <summary>
	/// The long side divided by the short side, so it is at least 1 in either orientation.
	/// </summary>
	private float UIRange
	{
		get
		{
			return Screen.width > Screen.height ? 
				(float)Screen.width / Screen.height : (float)Screen.height / Screen.width;
		}
	}
}
