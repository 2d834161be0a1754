using UnityEngine;

/// <summary>
/// Base for touch targets; MultiTouchManager calls these hooks, and each does nothing unless
/// overridden.
/// </summary>
public class Multitouchable : MonoBehaviour
{
	public bool canMoveOutside;

	//touch down
	public virtual void OnTouchDown(Vector3 touchPos) {
	}

	//touch follow
	public virtual void OnTouchDrag(Vector3 touchPos) {
	}

	//touch release
	public virtual void OnTouchUp() {
	}
}
