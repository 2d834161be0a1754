/*
 * Highlights one tab text and moves the selector onto it, remembering the previous tab so its
 * color can be reset.
 */
using UnityEngine;

public class Tabs : MonoBehaviour {
	[SerializeField] private Color _ActiveTabColor;
	[SerializeField] private Color _InactiveTabColor;
	[SerializeField] private TextMesh[] _TabTexts;
	[SerializeField] private GameObject _Selector;
	
	private int _LastActive = 0;
	
	public void Activate(int index) {
		// _LastActive starts at 0, so tab 0 is assumed active at first, and Activate(0) then
		// changes nothing.
		if (index == _LastActive) {
			return;
		}
		
		_Selector.transform.position = _TabTexts[index].gameObject.transform.position;
		_TabTexts[_LastActive].color = _InactiveTabColor;
		_TabTexts[index].color = _ActiveTabColor;

		_LastActive = index;
	}
}
