/*
 * Shows three stored best scores on text labels. Before any race has been played, it shows the
 * hand object and disables every listed button.
 */
using UnityEngine;

public class FreeModeController : MonoBehaviour
{
	public TextMesh oneWayScoreText;

	public TextMesh twoWayScoreText;

	public TextMesh timeScoreText;

	[SerializeField]
	private Collider[] _Buttons;

	[SerializeField]
	private GameObject _Hand;

	private void Start()
	{
		oneWayScoreText.text = PlayerPrefs.GetInt("scoreOneWay", 0).ToString();
		twoWayScoreText.text = PlayerPrefs.GetInt("scoreTwoWay", 0).ToString();
		timeScoreText.text = PlayerPrefs.GetInt("scoreTime", 0).ToString();
		if (Global.RacesPlayed == 0)
		{
			Vector3 localPosition = Vector3.zero;
			_Hand.SetActive(true);
			for (int i = 0; i < _Buttons.Length; i++)
			{
				localPosition = _Buttons[i].transform.parent.localPosition;
				// Each button's parent is pushed to local z 100 and its collider is disabled, so
				// the button stops receiving hits.
				localPosition.z = 100f;
				_Buttons[i].transform.parent.localPosition = localPosition;
				_Buttons[i].enabled = false;
			}
		}
	}
}
