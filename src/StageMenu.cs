/*
 * Side panel that describes the selected stage and launches it. Awake registers it as
 * StageController's menu, records its shown x, and parks it 350 units to the right. Show and Hide
 * tween between those two positions, and every tween step resizes the garage camera's viewport to
 * follow two corner markers. Show fills the mode, map, time and fuel fields;
 * StageController.OpenStage then calls SetInfo for the mission lines and the upgrade hint. The
 * mode selectors toggle Global.isStoryMode, and PlayStage spends fuel and starts the game.
 */
using UnityEngine;

public class StageMenu : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer _ModeIcon;

    [SerializeField]
    Sprite[] _ModesIcons;

    [SerializeField]
    SpriteRenderer _MapImage;

    [SerializeField]
    Sprite[] _MapImages;

    [SerializeField]
    TextMesh _StageTime;
    [SerializeField]
    TextMesh _FuelCost;
    [SerializeField]
    TextMesh _NearMisses;
    [SerializeField]
    TextMesh _OneWheel;
    [SerializeField]
    TextMesh _WrongWay;

    [SerializeField]
    TextMesh _RecommndedPower;

    [SerializeField]
    GameObject _StoryModeSelector;
    [SerializeField]
    GameObject _CashModeSelector;

    [SerializeField]
    GameObject _StoryModeButton;
    [SerializeField]
    GameObject _CashModeButton;

    [SerializeField]
    GameObject _UpgradeIcon;
    [SerializeField]
    BoxCollider _UpgradeCollider;
    [SerializeField]
    TextMesh _UpgradeText;
    public GameObject playButton;
    public GameObject fuelGroup;

    [SerializeField]
    GameObject _Collider;

    [SerializeField]
    Color _AvailableMissionColor;

    [SerializeField]
    Color _UnavailableMissionColor;

    [SerializeField]
    Camera _GarageCamera;

    [SerializeField]
    Vector2 minTest;
    [SerializeField]
    Vector2 maxTest;
    [SerializeField]
    Vector2 center;

    [SerializeField]
    Transform _minCornerCamera;
    [SerializeField]
    Transform _maxCornerCamera;

    [SerializeField]
    GameObject _spawnedCar;

    [SerializeField]
    StageMenuBottom _stageBottom;

    float _InitPos;

    Vector3 _InitPosBox;

    private void Awake()
    {
        StageController.RegisterMStageMenuController(this);

        // The shown position has to be recorded before HideImmediate moves the panel 350 units
        // off.
        _InitPos = transform.localPosition.x;

        HideImmediate();

        SlideCamera();
    }

    bool hidden = true;

    private void Update()
    {

    }

    public void UpdateInfo()
    {
        _stageBottom.UpdateReward();
        // The mode and map sprite arrays are indexed by the enum's integer value, so their order
        // must match the enums.
        _ModeIcon.sprite = _ModesIcons[(int)Global.playModeType];
        _MapImage.sprite = _MapImages[(int)Global.sceneType];
        // This shows the base stage time; SetInfo runs right after Show in OpenStage and
        // overwrites it with the car-adjusted time.
        _StageTime.text = TSVManager.instance.StageInitTime(StageController.s_currentStageID).ToString("F0");
        _FuelCost.text = TSVManager.instance.GasCost(StageController.s_currentStageID).ToString("F0");

    }

    public void Show()
    {
        // The fuel row is shown only when the configuration enables fuel.
        fuelGroup.SetActive(ConfigurationManager.Instance.configuration.fuelAvailable);

        UpdateInfo();
        StageController.Current.PinSelected(true);
        _stageBottom.Show(true);
        gameObject.SetActive(true);
        Slide(_InitPos);
        _spawnedCar.SetActive(true);
        // The hidden flag makes Hide do nothing when the panel is already hidden.
        hidden = false;
    }

    public void Hide()
    {
        if (hidden == false)
        {
            _stageBottom.Show(false);
            Slide(_InitPos + 350f);
            StageController.Current.PinSelected(false);
            hidden = true;
        }
    }

    public void HideImmediate()
    {
        Vector3 lPos = transform.localPosition;
        lPos.x = _InitPos + 350f;
        transform.localPosition = lPos;
        SlideCamera();
        // Any running slide is stopped so it can't pull the panel back after the immediate hide.
        iTween.Stop(gameObject);
        _stageBottom.Show(false, true);
        hidden = true;
    }

    public void SetInfo(float stageTime)
    {
        _StageTime.text = stageTime.ToString("F0");
        // Each mission line shows its name and condition, with "-" when there is none, and its
        // colour marks whether the mission is available.
        _NearMisses.text = string.Format("{0}: {1}", StageController.Current.Overtake.MissionName, StageController.Current.Overtake.ConditionString);
        if (StageController.Current.Overtake.IsAvailable)
        {
            _NearMisses.color = _AvailableMissionColor;
        }
        else
        {
            _NearMisses.color = _UnavailableMissionColor;
        }
        _WrongWay.text = string.Format("{0}: {1}", StageController.Current.WrongWay.MissionName, StageController.Current.WrongWay.ConditionString);
        if (StageController.Current.WrongWay.IsAvailable)
        {
            _WrongWay.color = _AvailableMissionColor;
        }
        else
        {
            _WrongWay.color = _UnavailableMissionColor;
        }

        int maxPower = TSVManager.instance.StageGearRecommended(StageController.s_currentStageID);
        _RecommndedPower.text = maxPower.ToString("N0");

        // The upgrade hint appears when the stage's recommended power exceeds the selected car's
        // power and the stage isn't locked (stars of 0 or more); otherwise the button reads as a
        // plain garage link.
        if (maxPower > TSVManager.instance.GetCarPower(GarageController.selectedCarIndex, GarageController.CurrentCarInfo.speed) && StageController.Current.Stars >= 0)
        {
            _UpgradeText.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            _UpgradeText.text = MIVEFEN.Localization.LocalizationManager.GetText("upgrade_recomended");
            _UpgradeIcon.SetActive(true);
        }
        else
        {
            _UpgradeText.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            _UpgradeText.text = MIVEFEN.Localization.LocalizationManager.GetText("garage");
            _UpgradeIcon.SetActive(false);
        }

    }

    void Slide(float targetPos, float duration = 1f)
    {
        Vector3 lPos = transform.localPosition;

        // Stopping the previous tween keeps two moves from fighting over the position.
        iTween.Stop(gameObject);

        // The "onupdate" callback calls SlideCamera on every tween step, so the camera viewport
        // follows the panel.
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(targetPos, lPos.y, lPos.z), "islocal", true, "time", duration, "onupdate", "SlideCamera"));
    }

    void SlideCamera()
    {
        Rect rect = _GarageCamera.rect;

        Vector3 minCorner = Camera.main.WorldToViewportPoint(_minCornerCamera.position);
        Vector3 maxCorner = Camera.main.WorldToViewportPoint(_maxCornerCamera.position);

        // The y values are swapped: rect.min takes the min marker's x with the max marker's y, and
        // rect.max the reverse. This fits a min marker at the top-left and a max marker at the
        // bottom-right.
        float y = minCorner.y;
        minCorner = new Vector3(minCorner.x, maxCorner.y);
        maxCorner = new Vector3(maxCorner.x, y);
        rect.min = minCorner;
        rect.max = maxCorner;

        _GarageCamera.rect = rect;
    }

    public void SelectCashMode()
    {
        _StoryModeSelector.SetActive(false);
        _CashModeSelector.SetActive(true);

        // A 180-degree z rotation marks the selected mode's button.
        _CashModeButton.transform.eulerAngles = new Vector3(0f, 0f, 180f);
        _StoryModeButton.transform.eulerAngles = new Vector3(0f, 0f, 0f);

        Global.isStoryMode = false;
    }

    void SelectStoryMode()
    {
        _CashModeSelector.SetActive(false);
        _StoryModeSelector.SetActive(true);

        _CashModeButton.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        _StoryModeButton.transform.eulerAngles = new Vector3(0f, 0f, 180f);

        Global.isStoryMode = true;
    }

    void BackToUpgrade()
    {
        Hide();
        MenuController.instance.BackStageSelect();
    }

    void PlayStage()
    {
        // The stage's gas cost is deducted only when Global reports enough fuel; otherwise the
        // refill popup opens instead.
        if (Global.IsEnoughFuel)
        {
            Global.RemoveFuel(TSVManager.instance.GasCost(StageController.s_currentStageID));
            MenuController.instance.StartGame();
            HideImmediate();
            StageController.Current.PinSelected(false);
        }
        else
        {
            MenuController.instance.ShowRefillFuelPopup();
        }
    }
}
