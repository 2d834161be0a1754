/*
 * Displays the local player's profile, with name, best scores and totals read from PlayerPrefs.
 * ShowProfile runs Init once to cache the platform avatar, then takes over MenuController's back
 * action and refreshes the texts. HideProfile restores that action and deactivates the profile.
 * The GameObject must already be active when ShowProfile is called, since it starts coroutines.
 */
using UnityEngine;
using System.Collections;

public class PlayerProfile : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _Avatar;
    [SerializeField]
    private TextMesh _Nickname;
    [SerializeField]
    private TextMesh _OneWayScore;
    [SerializeField]
    private TextMesh _TwoWayScore;
    [SerializeField]
    private TextMesh _TimeScore;
    [SerializeField]
    private TextMesh _TotalDistance;
    [SerializeField]
    private TextMesh _HighestSpeed;
    [SerializeField]
    private TextMesh _HighestNearMiss;
    [SerializeField]
    private TextMesh _FavouriteCar;
    [SerializeField]
    private TextMesh _TotalCrashes;

    private Texture2D _UserImage;
    private bool _Initialized = false;

    private MenuController.EmptyDelegate backAction;

    public void ShowProfile() {
        if (!_Initialized) {
            // _Initialized makes Init run only on the first call.
            Init();
        }
        backAction = MenuController.instance.backAction;
        MenuController.instance.backAction = HideProfile;
        UpdateProfile();
    }

    //Load data
    private void Init() {
        // May still be null here; WaitForData fills it in once the user is authenticated and has
        // an image.
        _UserImage = Social.localUser.image;
        StartCoroutine("WaitForData");
        _Initialized = true;
    }

    private void UpdateProfile() {
        StartCoroutine("UpdatingProfile");
    }

    public void GetPlayerData() {
        // Starts polling again only when no image has been cached yet.
        if (_UserImage == null) {
            StartCoroutine("WaitForData");
        }
    }


    private IEnumerator WaitForData() {
        // Polls once per frame until the local user is authenticated and has an image.
        while (!Social.localUser.authenticated || Social.localUser.image == null) {
            yield return null;
        }
        _UserImage = Social.localUser.image;
        yield return new WaitForEndOfFrame();
    }

    private void HideProfile() {
        MenuController.instance.backAction = backAction;
        gameObject.SetActive(false);
    }

    private IEnumerator UpdatingProfile() {
        // The texts are written at the end of the frame after ShowProfile.
        yield return new WaitForEndOfFrame();

        _Nickname.text = Social.Active.localUser.userName;
        _OneWayScore.text = PlayerPrefs.GetInt("scoreOneWay", 0).ToString();
        _TwoWayScore.text = PlayerPrefs.GetInt("scoreTwoWay", 0).ToString();
        _TimeScore.text = PlayerPrefs.GetInt("scoreTime", 0).ToString();
        _FavouriteCar.text = Global.FavouriteCarName;
        // Missing keys fall back to 0; "km" is copied literally by the format, so 12.345 shows as
        // "12.3 km".
        _TotalDistance.text = PlayerPrefs.GetFloat("distanceTravelled", 0.0f).ToString("0.0 " + "km");
        _TotalCrashes.text = PlayerPrefs.GetInt("crashesTotal", 0).ToString();
        _HighestSpeed.text = PlayerPrefs.GetFloat("maxSpeed", 0.0f).ToString("0.0 km/h");
        // Highest NearMiss
        _HighestNearMiss.text = PlayerPrefs.GetInt("nearMisses", 0).ToString();
    }
}
