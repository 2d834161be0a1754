using UnityEngine;

/// <summary>
/// Hold onto a gameobject to be able to switch to the next/previous leaderboard
/// </summary>
[RequireComponent(typeof(Collider))]
public class SwipeTabSwitch : MonoBehaviour {
	private Vector3 _StartPos;
	
	private void OnMouseDown() {
		_StartPos = Input.mousePosition;
	}
	
	/// <summary>
	/// A swipe must be mostly horizontal and longer than 5% of the screen width; swiping left goes
	/// to the next leaderboard.
	/// </summary>
	private void OnMouseUp() {
		Vector2 delta = Input.mousePosition - _StartPos;
		
		bool isSwipe = Mathf.Abs(delta.x) > Mathf.Abs(delta.y) &&
			Vector2.Distance(Input.mousePosition, _StartPos) > (Screen.width * 0.05f);
		
		if (!isSwipe) {
			return;
		}
			
		if (delta.x < 0) {
			GPSManager.instance.NextLeaderboard();
		}
		else {
			GPSManager.instance.PreviousLeaderboard();
		}
	}
}
