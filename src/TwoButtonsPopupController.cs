using UnityEngine;

/// <summary>
/// The menu's confirm popup; MenuController fills the texts and shows either the normal button row
/// or the sign-in one.
/// </summary>
public class TwoButtonsPopupController : MonoBehaviour
{
    public TextMesh text;
    public TextMesh left;
    public TextMesh right;
    public GameObject normalButton;
    public GameObject gpsButton;
}
