using UnityEngine;

/// <summary>
/// The menu's message popup with one button; MenuController fills both texts.
/// </summary>
public class OneButtonPopupController : MonoBehaviour
{
    public TextMesh text;
    public TextMesh button;
}
