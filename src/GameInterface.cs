/*
 * Runs the in-game heads-up display of a Unity driving game. Each LateUpdate turns touch button
 * states into throttle and brake flags on the player car, slides bonus stat panels in and out, and
 * refreshes the score, money and timer texts. The control layout is built from the saved
 * acceleration and steering settings: colliders are resized and repositioned relative to the touch
 * area. Pausing and the tutorial popup share a countdown that steps through countingObjects every
 * half second, re-enables the controls and then runs a stored callback. Other methods open the
 * result, revive, shop and buy popups, and load scenes through a loader scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameInterface : MonoBehaviour
{
    /// <summary>
    /// Parameterless callback type; ShowBuyPopup stores one and BuyPopupConfirm runs it.
    /// </summary>
    public delegate void EmptyDelegate();

    //Delegates
    private EmptyDelegate buyConfirmAction;
    private EmptyDelegate buyPopupCancel;

    //Enums
    private enum BonusType
    {
        /// <summary>
        /// The first three values map to showed indices 0, 1 and 2 through StatShowed and
        /// SetHidden; combo uses showed[3] directly in SetComboCount.
        /// </summary>
        over100,
        opposite,
        oneWheel,
        combo
    }

    private enum MoveType
    {
        /// <summary>
        /// For over100 and opposite these pick absolute targets at the edges of the slide area
        /// (minX, maxX, minY, maxY); for combo they are relative offsets of 242 or 83 units.
        /// </summary>
        left,
        right,
        up,
        down
    }

    //Public variables
    public static GameInterface instance;
    /// <summary>
    /// LateUpdate switches this to green while gameTime is above 10 and to red otherwise, every
    /// frame.
    /// </summary>
    [SerializeField]
    private SpritesTimer redGreenChanger;
    //pointers
    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject swipe;
    public GameObject pauseWindow;
    public GameObject pauseButton;
    public GameObject statistics;
    public GameObject optionWindow;
    public GameObject resultWindow;
    public GameObject resultSummary;
    public GameObject resultBonusWindow;
    public GameObject pointsObject;
    public GameObject moneyObject;
    public GameObject over100Object;
    public GameObject oppositeObject;
    public GameObject oneWheelObject;
    public GameObject distanceObject;
    public GameObject pointsFloatingText;
    public GameObject cashFloatingText;
    public GameObject timeFloatingText;
    public GameObject combo;
    public GameObject brokenGlass;
    public GameObject buttonPauseRestart;
    public GameObject buttonPauseMenu;
    public GameObject loadingWindow;
    public GameObject over100Popup;
    public GameObject useBrakeHint;
    public GameObject blend;
    public GameObject popupInfo;
    public GameObject popupBuyHard;
    /// <summary>
    /// Shown one at a time during the countdown, each for 0.5 s, by StartCounting and
    /// ToggleCounting.
    /// </summary>
    public GameObject[] countingObjects;
    public GameObject goLife;

    public GameBoolButton throttleButton;
    public GameBoolButton brakeButton;
    public GameBoolButton hornButton;
    public GameBoolButton bigBrakeButton;
    public TextMesh timeText;
    public TextMesh comboText;
    public TextMesh countText;
    public TextMesh restartText;
    public Renderer comboFlash;
    public TutorialController tutorialController;
    public ReviveWindow reviveWindow;
    public ShowResultsOrVideo _ShowResultsOrVideo;

    /// <summary>
    /// Indices written in this class: 0 over-100 time, 1 score, 2 one-wheel distance, 4
    /// opposite-direction time, 5 money, 6 remaining lives.
    /// </summary>
    public TextMesh[] statTexts = new TextMesh[6];
    public TextMesh DebugText; 
    public BuyPopupController popupBuy;

    /// <summary>
    /// Copied into the player's maxCarRot when the options window is closed on resume.
    /// </summary>
    public float CarRotationValue = 5f;

    //Private variables
    private float minX;
    /// <summary>
    /// Slide bounds set in Start from oppositeObject's position: x spans 242 units to the right of
    /// it and y spans 83 units below it.
    /// </summary>
    private float maxX;
    private float minY;
    private float maxY;
    /// <summary>
    /// over100Object's scene position, captured in Start; ResetBonusPosition snaps a panel here
    /// before it slides in.
    /// </summary>
    private Vector3 startPosition;

    /// <summary>
    /// The original collider center and size, captured in Start before EnablingInterface rewrites
    /// them, so layouts that do not stretch the buttons can restore them.
    /// </summary>
    private Vector3 colliderThrottlePos;
    private Vector3 colliderThrottleSize;

    private Vector3 colliderBrakePos;
    private Vector3 colliderBrakeSize;

    private Vector3 colliderBigBrakeSize;

    /// <summary>
    /// True during the resume countdown; LateUpdate ignores Escape while it is set, so a second
    /// pause cannot start mid-countdown.
    /// </summary>
    [NonSerializedAttribute]
    public bool counting = false;
    private int currentCountIndex = 0;

    /// <summary>
    /// Control settings saved when pausing; Pause compares them on resume to decide whether the
    /// tutorial must restart.
    /// </summary>
    private int currentAccelerationMode;
    private int currentSteeringMode;
    /// <summary>
    /// Called once by ToggleCounting after the last countdown object is hidden.
    /// </summary>
    private MenuController.EmptyDelegate _OnStopCounting;
    /// <summary>
    /// Per-panel "currently shown" flags, indexed as described for BonusType.
    /// </summary>
    private bool[] showed = new bool[4];
    /// <summary>
    /// Only the three slide-in stats, without combo; its length of 3 is the point at which
    /// ShowEnqueue pushes the oldest panel out.
    /// </summary>
    private BonusType[] allStats = new BonusType[3];
    /// <summary>
    /// Panels in order of appearance; the front is the oldest visible one.
    /// </summary>
    private Queue<BonusType> visibleStats = new Queue<BonusType>();
    public bool isInterfaceReady;
    public WhiteScreen whiteScreen;
    public GameObject paneControllsSelect;
    /// <summary>
    /// Registers the static instance, clears all shown flags and fills allStats. The life indicator
    /// is hidden in story mode and in daily races.
    /// </summary>
    void Awake()
    {
        instance = this;
        for(int i = 0; i < showed.Length; ++i)
        {
            showed[i] = false;
        }
        allStats[0] = BonusType.over100;
        allStats[1] = BonusType.opposite;
        allStats[2] = BonusType.oneWheel;
        if (Global.isStoryMode || Global.playModeType == Global.PlayModeType.daily_race)
        {
            goLife.SetActive(false);
        }
        else
        {
            goLife.SetActive(true);
        }
    }

    // Use this for initialization
    void Start()
    {
        // These reads must happen before EnableInterface below, because EnablingInterface
        // overwrites the colliders' center and size.
        colliderThrottlePos = throttleButton.GetComponent<BoxCollider>().center;
        colliderThrottleSize = throttleButton.GetComponent<BoxCollider>().size;

        colliderBrakePos = brakeButton.GetComponent<BoxCollider>().center;
        colliderBrakeSize = brakeButton.GetComponent<BoxCollider>().size;

        colliderBigBrakeSize = bigBrakeButton.GetComponent<BoxCollider>().size;

        // Read before any tween moves the panel, so it stays the panels' resting start point.
        startPosition = over100Object.transform.position;

        // The countdown timer text is only visible in time challenge and daily race.
        if (Global.playModeType == Global.PlayModeType.time_challenge || Global.playModeType == Global.PlayModeType.daily_race)
            timeText.gameObject.SetActive(true);
        else
            timeText.gameObject.SetActive(false);

        // Points are hidden in daily race, free mode and story mode. Money is shown only in daily
        // race, and the bonus panels and combo are hidden in daily race and free mode.
        pointsObject.SetActive(Global.playModeType != Global.PlayModeType.daily_race && Global.playModeType != Global.PlayModeType.free_mode && !Global.isStoryMode);
        moneyObject.SetActive(Global.playModeType == Global.PlayModeType.daily_race);
        over100Object.SetActive(Global.playModeType != Global.PlayModeType.daily_race && Global.playModeType != Global.PlayModeType.free_mode);
        oppositeObject.SetActive(Global.playModeType != Global.PlayModeType.daily_race && Global.playModeType != Global.PlayModeType.free_mode);
        combo.SetActive(Global.playModeType != Global.PlayModeType.daily_race && Global.playModeType != Global.PlayModeType.free_mode);

        isInterfaceReady = false;
        EnableInterface();

        // Example: if oppositeObject sits at x=100, y=500, panels slide between x 100 and 342 and
        // between y 417 and 500.
        minX = oppositeObject.transform.position.x;
        maxX = minX + 242f;
        maxY = oppositeObject.transform.position.y;
        minY = maxY - 83f;

        ReviveWindow.s_CanRevive = true;
    }

    /// <summary>
    /// Does nothing when no tutorial controller is assigned.
    /// </summary>
    public void StartTutorial()
    {
        if(tutorialController != null)
        {
            tutorialController.gameObject.SetActive(true);
            tutorialController.StartTutorial();
        }
    }

    /// <summary>
    /// Shown at most once per device, tracked by the tutorialPopup PlayerPrefs key, and never while
    /// the tutorial runs. It freezes play like Pause but without the pause window. Escape closes it
    /// through CloseTutorialPopup, which runs the countdown and EndPause.
    /// </summary>
    public void ShowOver100Popup()
    {
        if (PlayerPrefs.GetInt("tutorialPopup", 0) == 0 && !TutorialController.tutorialOn)
        {
            over100Popup.SetActive(true);
            Time.timeScale = 0f;
            EngineSoundController.instance.StopEngine();
            GameController.instance.isPaused = true;
            GameController.instance.playerObj.PlayAnimation(false);
            OilWellAnimatorController.PlayAnimations(false);
            PlayerPrefs.SetInt("tutorialPopup", 1);
        }
    }

    /// <summary>
    /// The new stat joins the back of the queue, is snapped to startPosition and slides right to
    /// maxX. Trace: over100 appears, giving [over100]. Then opposite appears, giving [over100,
    /// opposite], and over100 moves down to minY. When a third arrives the count reaches 3, so the
    /// oldest is dequeued and slid left, and the new front moves down.
    /// </summary>
    private void ShowEnqueue(BonusType stat)
    {
        visibleStats.Enqueue(stat);
        ResetBonusPosition(stat);
        MoveBonus(stat, MoveType.right);
        if(visibleStats.Count >= allStats.Length)
        {
            HideDequeue();
            MoveBonus(visibleStats.Peek(), MoveType.down);
        }
        else if(visibleStats.Count == 2)
        {
            MoveBonus(visibleStats.Peek(), MoveType.down);
        }
    }

    /// <summary>
    /// Removes the oldest visible panel and slides it to minX. Only with setHidden does its shown
    /// flag also clear; otherwise the caller sets the flag.
    /// </summary>
    private void HideDequeue(bool setHidden = false)
    {
        BonusType type = visibleStats.Dequeue();
        MoveBonus(type, MoveType.left);
        if(setHidden)
            SetHidden(type);
    }

    /// <summary>
    /// Any value other than opposite or over100, including combo, reads index 2.
    /// </summary>
    private bool StatShowed(BonusType stat)
    {
        if (stat == BonusType.opposite) return showed[1];
        else if (stat == BonusType.over100) return showed[0];
        else return showed[2];
    }

    /// <summary>
    /// hidden=true clears the flag and false sets it. combo is not handled here and leaves the
    /// flags unchanged.
    /// </summary>
    private void SetHidden(BonusType stat, bool hidden = true)
    {
        if (stat == BonusType.opposite) showed[1] = !hidden;
        else if (stat == BonusType.over100) showed[0] = !hidden;
        else if (stat == BonusType.oneWheel) showed[2] = !hidden;
    }

    /// <summary>
    /// When two panels are visible and the one hiding is not at the front, the queue is rotated so
    /// the hiding one comes to the front. Trace: [A,B] hiding B becomes [B,A], then B is dequeued
    /// and slides left, leaving [A]. Any third stat still flagged is then cleared. If none was, A
    /// slides up to maxY into B's place. In every other case the front panel is dequeued.
    /// </summary>
    private void HideBonus(BonusType stat)
    {
        BonusType topStat = visibleStats.Peek();
        if (visibleStats.Count == 2 && topStat != stat)
        {
            visibleStats.Enqueue(visibleStats.Dequeue());
            HideDequeue();
            bool someReplaced = false;
            for (int i = 0; i < allStats.Length; ++i)
            {
                BonusType t = allStats[i];
                if (t != topStat && t != stat)
                {
                    if (StatShowed(t))
                    {
                        someReplaced = true;
                        SetHidden(t);
                    }
                }
            }
            if (!someReplaced)
            {
                MoveBonus(topStat, MoveType.up);
            }
        }
        else
            HideDequeue();
    }
    /// <summary>
    /// Escape first closes the tutorial popup if it is open. Otherwise it toggles Pause, except
    /// during game over, the countdown, or while the result or loading windows are up.
    /// </summary>
    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !Global.menuTutorialRunning)
        {
            if (over100Popup.activeSelf)
            {
                CloseTutorialPopup();
            }
            else
            {
                if (
                    !GameController.instance.gameOver &&
                    !counting &&
                    !resultWindow.activeSelf &&
                    !resultBonusWindow.activeSelf &&
                    !loadingWindow.activeSelf)
                    Pause();
            }
        }
        //-----------------------------------------------------------------Buttons
        if (throttleButton.isPressed && (!brakeButton.isPressed && !bigBrakeButton.isPressed))
        {
            // Brake wins: throttle is only on when neither brake button is held.
            GameController.instance.playerObj.isThrottleOn = true;
        }
        else
        {
            GameController.instance.playerObj.isThrottleOn = false;
        }
        //-------------------------------------------------------------------------

        //-----------------------------------BRAKES
        if (brakeButton.isPressed || bigBrakeButton.isPressed)
        {
            // Either brake button sets the brake flag, independent of the throttle.
            GameController.instance.playerObj.isBrakesOn = true;
        }
        else
        {
            GameController.instance.playerObj.isBrakesOn = false;
        }


        // Panels appear once a timer passes 0.2 s and hide only when it reaches 0. Between 0 and
        // 0.2 nothing changes, which keeps short flickers from toggling them.
        if (!Global.isStoryMode)
        {
            //-------------------------------------OVER 100
            BonusType stat = BonusType.over100;
            if (GameController.instance.over100TimeCurr > 0.2f)
            {
                if (!showed[0])
                {
                    ShowEnqueue(stat);
                    showed[0] = true;
                }
            }
            else if (GameController.instance.over100TimeCurr <= 0f)
            {
                if (showed[0])
                {
                    HideBonus(stat);
                    showed[0] = false;
                }
            }
            //--------------------------------------------------------------

            //-----------------------------------INVERTED
            stat = BonusType.opposite;
            if (GameController.instance.oppositeDirectionTimeCurr > 0.2f)
            {
                if (!showed[1])
                {
                    ShowEnqueue(stat);
                    showed[1] = true;
                }
            }
            else if (GameController.instance.oppositeDirectionTimeCurr <= 0f)
            {
                if (showed[1])
                {
                    HideBonus(stat);
                    showed[1] = false;
                }
            }
            //---------------------------------------------------------------------

            //-----------------------------------ONE WHEEL
            stat = BonusType.oneWheel;
            // The one-wheel flag is cleared in the first frame it is set, hiding its panel again.
            if (showed[2])
            {
                HideBonus(stat);
                showed[2] = false;
            }
        }

        // Texts update only while their values are positive, so the last time or distance stays on
        // screen after a timer drops to 0.
        if (!Global.isStoryMode)
        {
            //-------------------------------------OVER 100
            if (GameController.instance.over100TimeCurr > 0)
                statTexts[0].text = ChangeFloat(GameController.instance.over100TimeCurr).ToString();
            //----------------------------------POINTS
            statTexts[1].text = ((int)GameController.instance.score).ToString();
            //-----------------------------------DISTANCE
            if (OneWheelDrivingButton.s_DistanceTravelledOnce > 0f)
                statTexts[2].text = ((int)OneWheelDrivingButton.s_DistanceTravelledOnce).ToString();
            //------------------------------INVERTED
            if (GameController.instance.oppositeDirectionTimeCurr > 0)
                statTexts[4].text = ChangeFloat(GameController.instance.oppositeDirectionTimeCurr).ToString();
            //------------------------------------------------------------------------------
        }

        //----------------------------------MONEY
        int money = GameController.instance.playerObj.overTaked * Global.dailyReward;
        // Example: 5 overtakes with a dailyReward of 10 gives 50. A double-money key doubles it to
        // 100, and the night city scene doubles it again to 200.
        if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
            money *= 2;

        if (Global.sceneType == Global.SceneType.night_city)
            money *= 2;
        statTexts[5].text = money.ToString();

        //----------------------------------TIMER
        if (!GameController.instance.gameOver)
            timeText.text = ChangeFloat(Mathf.Max(0, GameController.instance.gameTime), 1) + " s";

        // gameTime is clamped at 0 for display, with one decimal, and the timer text freezes once
        // the game is over.
        if (GameController.instance.gameTime > 10)
        {
            redGreenChanger.ChangeToGreen();
        }
        else
        {
            redGreenChanger.ChangeToRed();
        }
    }

    /// <summary>
    /// Writes the progress counter and difficulty value to the debug text.
    /// </summary>
    public void DebbugDifficulty(int distance, int total, float difficulty)
    {
        DebugText.text = $"progress= {distance}/{total}\ndifficulty= {difficulty}";
    }

    //-------------------------------HEART BITS------------------------------------
    public void UpdateLifes(bool substract)
    {
        // On a loss the life text is blanked and restored 1.5 s later through Invoke, which makes
        // a blink; otherwise it refreshes at once.
        if (substract)
        {
            statTexts[6].text = string.Empty;
            Invoke("ReactivateHeartBits", 1.5f);
        }
        else
        {
            ReactivateHeartBits();
        }
    }

    /// <summary>
    /// In story mode the life text is left as it is.
    /// </summary>
    private void ReactivateHeartBits()
    {
        if (Global.isStoryMode)
        {
            return;
        }

        // Shows the static life count from PlayerCarControl.
        statTexts[6].text = PlayerCarControl.Life_amount.ToString();
    }
    //----------------------------------------------------------------------------------

    private void ResetBonusPosition(BonusType bonusType)
    {
        // Maps the stat to its panel and puts that panel back at startPosition before it slides
        // in.
        GameObject bonus = null;
        if (bonusType == BonusType.opposite)
            bonus = oppositeObject;
        else if (bonusType == BonusType.over100)
            bonus = over100Object;
        else if (bonusType == BonusType.combo)
            bonus = combo;
        bonus.transform.position = startPosition;
    }

    private void RepeatMoveBonus()
    {
    }

    //move bonuses to final place
    private void MoveBonus(BonusType bonusType, MoveType moveType)
    {
        // over100 and opposite move to absolute bounds. combo moves relative to where it is, so
        // its left and right calls must alternate, which SetComboCount ensures. oneWheel has no
        // panel here, so no tween starts for it. Moving right on over100 or opposite takes 0.35 s;
        // every other move takes 1 s, tweened by iTween.MoveTo.
        GameObject bonus = null;
        if (bonusType == BonusType.opposite)
            bonus = oppositeObject;
        else if (bonusType == BonusType.over100)
            bonus = over100Object;
        else if (bonusType == BonusType.combo)
            bonus = combo;

        if (bonus != null)
        {
            float time = 1f;
            Vector3 startVect;
            startVect = bonus.transform.position;
            if (bonusType != BonusType.combo)
            {
                if (moveType == MoveType.left)
                    startVect.x = minX;
                else if (moveType == MoveType.right)
                {
                    startVect.x = maxX;
                    if (bonusType == BonusType.opposite || bonusType == BonusType.over100)
                        time = 0.35f;
                }
                else if (moveType == MoveType.up)
                    startVect.y = maxY;
                else if (moveType == MoveType.down)
                    startVect.y = minY;
            }
            else
            {
                if (moveType == MoveType.left)
                    startVect.x -= 242f;
                else if (moveType == MoveType.right)
                    startVect.x += 242f;
                else if (moveType == MoveType.up)
                    startVect.y += 83f;
                else if (moveType == MoveType.down)
                    startVect.y -= 83f;
            }
            iTween.MoveTo(bonus, startVect, time);
        }
    }

    /// <summary>
    /// Truncates toward zero to count decimals. Example: 3.4567 with 2 gives (int)345.67 = 345, and
    /// 345/100 = 3.45. -1.239 gives -1.23. The result is a float, so it can print slightly
    /// imprecise digits.
    /// </summary>
    public static float ChangeFloat(float value, float count = 2)
    {
        int forChange = (int)(value * Mathf.Pow(10, count));
        return forChange / Mathf.Pow(10, count);
    }
    /// <summary>
    /// Public entry point used by Start, the end of the countdown and EndPause.
    /// </summary>
    public void EnableInterface()
    {
        EnablingInterface();
    }

    /// <summary>
    /// Builds the control layout from the PlayerPrefs keys acceleration (0 or 1) and steering (0, 1
    /// or 2). acceleration 1 shows the throttle button and 0 shows the big brake. steering 1 shows
    /// the arrows and 2 shows the swipe area.
    /// </summary>
    private void EnablingInterface()
    {

        int accelerationMode = PlayerPrefs.GetInt("acceleration", 0);
        int steeringMode = PlayerPrefs.GetInt("steering", 0);

        //speed up button
        throttleButton.gameObject.SetActive(accelerationMode == 1);
        //resize of the button
        if (throttleButton.gameObject.activeSelf)
        {
            // With steering 0 the throttle collider becomes half the touch area's width, then
            // shifts left by the gap between its right edge and rightBottom.x. Example: an area
            // from -500 to 500 gives width 500; if the collider's max x is then 620, the center
            // moves 120 left.
            if (steeringMode == 0)
            {
                BoxCollider col = throttleButton.GetComponent<BoxCollider>();
                float width = Mathf.Abs(MultiTouchManager.instance.leftTop.x - MultiTouchManager.instance.rightBottom.x);
                float widthButton = width / 2;

                col.size = new Vector3(widthButton, col.size.y, col.size.z);
                float overOffset = Mathf.Abs(MultiTouchManager.instance.rightBottom.x - col.bounds.max.x);
                col.center = new Vector3(col.center.x - overOffset, col.center.y, col.center.z);
            }
            else
            {
                throttleButton.GetComponent<BoxCollider>().center = colliderThrottlePos;
                throttleButton.GetComponent<BoxCollider>().size = colliderThrottleSize;
            }
        }

        //speed down button
        brakeButton.gameObject.SetActive(!((steeringMode == 1) && (accelerationMode == 0)));
        //resize of the button
        if (brakeButton.gameObject.activeSelf)
        {
            // The collider is enabled temporarily because its bounds are read below, and a
            // disabled Unity collider reports empty bounds. Its previous state is restored at the
            // end of the block.
            bool brakeEnabled = brakeButton.GetComponent<BoxCollider>().enabled;
            brakeButton.GetComponent<BoxCollider>().enabled = true;
            if (steeringMode == 0)
            {
                // Mirrors the throttle's local x, so the two half-screen buttons sit on opposite
                // sides.
                brakeButton.transform.localPosition = new Vector3(-throttleButton.transform.localPosition.x,
                    brakeButton.transform.localPosition.y, brakeButton.transform.localPosition.z);
                brakeButton.transform.localScale = Vector3.one;
                BoxCollider col = brakeButton.GetComponent<BoxCollider>();
                float width = Mathf.Abs(MultiTouchManager.instance.leftTop.x - MultiTouchManager.instance.rightBottom.x);
                float widthButton = width / 2;

                col.size = new Vector3(widthButton, col.size.y, col.size.z);
                // Same half-width sizing as the throttle, but the collider shifts right so its
                // left edge meets leftTop.x.
                float overOffset = Mathf.Abs(MultiTouchManager.instance.leftTop.x - col.bounds.min.x);
                col.center = new Vector3(col.center.x + overOffset, col.center.y, col.center.z);
            }
            else
            {
                brakeButton.GetComponent<BoxCollider>().center = colliderBrakePos;
                brakeButton.GetComponent<BoxCollider>().size = colliderBrakeSize;
                // The brake sits 30 units left of the throttle collider's left edge, offset by
                // half its stored width. Example: throttle min.x 200 and width 100 give x = 200 -
                // 30 - 50 = 120.
                float position = throttleButton.GetComponent<BoxCollider>().bounds.min.x - 30 - colliderBrakeSize.x / 2;
                brakeButton.transform.position = new Vector3(position,
                    brakeButton.transform.position.y, brakeButton.transform.position.z);
            }
            brakeButton.GetComponent<BoxCollider>().enabled = brakeEnabled;
        }

        //steering left right in one wheel mode
        leftArrow.SetActive(steeringMode == 1);
        // Enabled temporarily for the bounds read below, then restored after the arrows are
        // placed.
        bool leftEnabled = leftArrow.GetComponent<BoxCollider>().enabled;
        leftArrow.GetComponent<BoxCollider>().enabled = true;

        rightArrow.SetActive(steeringMode == 1);
        // With a throttle button the right arrow goes 100 units right of the left arrow's
        // collider, plus half its own width. Otherwise it mirrors the left arrow's local x.
        if (accelerationMode == 1)
        {
            float position = leftArrow.GetComponent<BoxCollider>().bounds.max.x + 100 +
                rightArrow.GetComponent<BoxCollider>().bounds.size.x / 2;

            rightArrow.transform.position = new Vector3(position,
                rightArrow.transform.position.y, rightArrow.transform.position.z);
        }
        else
        {
            rightArrow.transform.localPosition = new Vector3(-leftArrow.transform.localPosition.x,
                rightArrow.transform.localPosition.y, rightArrow.transform.localPosition.z);
        }
        leftArrow.GetComponent<BoxCollider>().enabled = leftEnabled;

        //big brake to brake with all inputs
        bigBrakeButton.gameObject.SetActive(accelerationMode == 0);

        // steering 0 restores the stored size and centers the button at local x 0. steering 1
        // stretches it across the gap between the arrows minus 20. Any other mode gives half the
        // touch width at 75% across; for an area from -500 to 500 that is width 500 at x = 250.
        if (bigBrakeButton.gameObject.activeSelf)
        {
            if (steeringMode == 0)
            {
                bigBrakeButton.GetComponent<BoxCollider>().size = colliderBigBrakeSize;
                bigBrakeButton.transform.localPosition = new Vector3(0, bigBrakeButton.transform.localPosition.y,
                    bigBrakeButton.transform.localPosition.z);
            }
            else if (steeringMode == 1)
            {
                BoxCollider col = bigBrakeButton.GetComponent<BoxCollider>();
                float width = Mathf.Abs(leftArrow.GetComponent<BoxCollider>().bounds.max.x
                              - rightArrow.GetComponent<BoxCollider>().bounds.min.x) - 20f;

                col.size = new Vector3(width, col.size.y, col.size.z);
                bigBrakeButton.transform.localPosition = new Vector3(0, bigBrakeButton.transform.localPosition.y,
                    bigBrakeButton.transform.localPosition.z);
            }
            else
            {
                BoxCollider col = bigBrakeButton.GetComponent<BoxCollider>();
                float width = Mathf.Abs(MultiTouchManager.instance.leftTop.x
                              - MultiTouchManager.instance.rightBottom.x);
                float widthButton = width / 2;

                col.size = new Vector3(widthButton, col.size.y, col.size.z);
                float position = MultiTouchManager.instance.leftTop.x + Mathf.Abs(MultiTouchManager.instance.leftTop.x - MultiTouchManager.instance.rightBottom.x) * 0.75f;
                bigBrakeButton.transform.position = new Vector3(position,
                    bigBrakeButton.transform.position.y, bigBrakeButton.transform.position.z);
            }
        }

        // Swipe steering is active only in steering mode 2.
        swipe.SetActive(steeringMode == 2);

        hornButton.gameObject.SetActive(true);
        pauseButton.SetActive(true);
        statistics.SetActive(true);

        // Set only after every control is placed; DisableInterface clears it.
        isInterfaceReady = true;
    }
    /// <summary>
    /// Hides every control, the statistics and the tutorial. Used while paused, on results and on
    /// revive; EnableInterface restores them.
    /// </summary>
    private void DisableInterface()
    {
        throttleButton.gameObject.SetActive(false);
        brakeButton.gameObject.SetActive(false);
        bigBrakeButton.gameObject.SetActive(false);
        leftArrow.SetActive(false);
        rightArrow.SetActive(false);
        swipe.SetActive(false);
        hornButton.gameObject.SetActive(false);
        pauseButton.SetActive(false);
        statistics.SetActive(false);
        if (tutorialController != null)
            tutorialController.gameObject.SetActive(false);
        isInterfaceReady = false;
    }

    /// <summary>
    /// Toggles the pause. Pausing freezes time with timeScale 0, stops engine, animations and horn,
    /// and records the control settings when a tutorial exists. Resuming starts the countdown that
    /// ends in EndPause, so isPaused stays true until it finishes. If options were open, turning
    /// speed and maximum car rotation are reapplied, and a changed setting restarts the tutorial.
    /// </summary>
    public void Pause()
    {
        if (GameController.instance.gameOver)
            return;

        if (!GameController.instance.isPaused)
        {
            if (tutorialController != null)
            {
                currentAccelerationMode = PlayerPrefs.GetInt("acceleration", 0);
                currentSteeringMode = PlayerPrefs.GetInt("steering", 0);
            }
            Time.timeScale = 0;
            pauseWindow.SetActive(true);
            DisableInterface();
            EngineSoundController.instance.StopEngine();
            GameController.instance.isPaused = true;
            GameController.instance.playerObj.PlayAnimation(false);
            OilWellAnimatorController.PlayAnimations(false);
            SoundManager.instance.StopHornSound();
        }
        else
        {
            pauseWindow.SetActive(false);
            StartCounting(EndPause);
            if (optionWindow.activeSelf)
            {
                optionWindow.SetActive(false);
                int currentAccelerationType = PlayerPrefs.GetInt("acceleration", 0);
                int currentCorrectionType = PlayerPrefs.GetInt("steering", 0);
                GameController.instance.UpdateTurnSpeed();
                GameController.instance.playerObj.maxCarRot = CarRotationValue;
                if (tutorialController != null)
                {
                    if (currentAccelerationMode != currentAccelerationType || currentSteeringMode != currentCorrectionType)
                    {
                        tutorialController.EndTutorial(false);
                        tutorialController.StartTutorial();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Cancels any pending step first, so starting again does not run two countdown chains.
    /// </summary>
    public void StartCounting(MenuController.EmptyDelegate onStopCounting)
    {
        CancelInvoke("ToggleCounting");
        // Invoke delays use scaled time and would never fire at timeScale 0, so time resumes
        // before the first step is scheduled.
        Time.timeScale = 1;
        counting = true;
        currentCountIndex = 0;
        countingObjects[currentCountIndex].SetActive(true);
        _OnStopCounting = onStopCounting;
        Invoke("ToggleCounting", 0.5f);
    }

    /// <summary>
    /// Hides the current object and shows the next every 0.5 s. After the last one, counting ends,
    /// the controls return and the stored callback runs. With three objects the countdown lasts
    /// about 1.5 s.
    /// </summary>
    private void ToggleCounting()
    {
        countingObjects[currentCountIndex].SetActive(false);
        ++currentCountIndex;
        if (currentCountIndex >= countingObjects.Length)
        {
            counting = false;
            EnableInterface();
            if (_OnStopCounting != null)
            {
                _OnStopCounting();
            }
        }
        else
        {
            countingObjects[currentCountIndex].SetActive(true);
            Invoke("ToggleCounting", 0.5f);
        }
    }

    /// <summary>
    /// Callback for the countdown. It clears the pause flag, resumes animations, engine and horn,
    /// and reopens the tutorial when it is running.
    /// </summary>
    private void EndPause()
    {
        GameController.instance.isPaused = false;
        GameController.instance.playerObj.PlayAnimation(true);
        OilWellAnimatorController.PlayAnimations(true);
        countText.gameObject.SetActive(false);
        counting = false;
        EnableInterface();
        EngineSoundController.instance.ResumeEngine();
        SoundManager.instance.PlayHornSound();
        if (TutorialController.tutorialOn && tutorialController != null)
        {
            tutorialController.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Switches from the pause window to options, and only while the pause window is active in the
    /// hierarchy.
    /// </summary>
    private void OpenOptions()
    {
        if (pauseWindow.activeInHierarchy)
        {
            optionWindow.SetActive(true);
            pauseWindow.SetActive(false);
        }
    }

    /// <summary>
    /// Unavailable in daily race. Without enough fuel it only shows the refill popup; otherwise it
    /// deducts the current stage's gas cost. Spawn and difficulty tables are rebuilt and the bend
    /// reset before the loader scene starts. The loader scene then reads Global.sceneToLoad, which
    /// is chosen from the four scene types handled here.
    /// </summary>
    public void Restart()
    {
        if (Global.playModeType == Global.PlayModeType.daily_race)
            return;
        if (Global.IsEnoughFuel == false)
        {
            ShowRefillFuelPopup();
            return;
        }
        Global.RemoveFuel(TSVManager.instance.GasCost(StageController.s_currentStageID));
        Global.noAds = true;

        TSVManager.instance.CreateSpawnCarsTable();
        TSVManager.instance.CreateDifficultyData();

        CurveWorldManager.Instance.ResetBend();

        Time.timeScale = 1;
        pauseWindow.SetActive(false);
        resultWindow.SetActive(false);
        resultBonusWindow.SetActive(false);
        brokenGlass.SetActive(false);
        loadingWindow.SetActive(true);
        timeText.gameObject.SetActive(false);

        GarageController.CheckFavouriteCar();
        Global.IncreaseRacesPlayed();

        ReviveWindow.s_CanRevive = true;

        if (Global.sceneType == Global.SceneType.suburbs)
        {
            Global.sceneToLoad = "Hawaii_Final";
            Global.loadingOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("loader_scene");
        }
        else if (Global.sceneType == Global.SceneType.night_city)
        {
            Global.sceneToLoad = "Hawaii_night";
            Global.loadingOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("loader_scene");
        }
        else if (Global.sceneType == Global.SceneType.desert)
        {
            Global.sceneToLoad = "Desert";
            Global.loadingOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("loader_scene");
        }
        else if (Global.sceneType == Global.SceneType.snow)
        {
            Global.sceneToLoad = "Snow_bis";
            Global.loadingOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("loader_scene");
        }
    }

    /// <summary>
    /// The in-game ad flag is the inverse of whether the rating prompt showed, and is forced off
    /// when the menu should open on a shop. The shop flags must be set before this is called, as
    /// OpenShop and OpenShopGas do.
    /// </summary>
    private void MainMenu()
    {
        loadingWindow.SetActive(true);
        pauseWindow.SetActive(false);
        resultWindow.SetActive(false);
        resultBonusWindow.SetActive(false);
        timeText.gameObject.SetActive(false);
        Time.timeScale = 1;
        GPSManager.instance.ResetCache();
        Global.showInGameAd = !RaterManager.instance.TryShowing();
        if (Global.shopFirst || Global.shopGasFirst)
        {
            Global.showInGameAd = false;
        }
        Global.sceneToLoad = "MainMenu";
        Global.loadingOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("loader_scene");
    }

    /// <summary>
    /// Sets the flag the main menu reads after loading, then leaves through MainMenu.
    /// </summary>
    public void OpenGarage()
    {
        Global.garageFirst = true;
        MainMenu();
    }

    private void OpenStageSelect()
    {
        Global.StageSelectFirst = true;
        MainMenu();
    }

    public void OpenShop()
    {
        Global.shopFirst = true;
        MainMenu();
    }
    public void OpenShopGas()
    {
        Global.shopGasFirst = true;
        MainMenu();
    }
    /// <summary>
    /// Stops the car and hides the controls before handing off to _ShowResultsOrVideo.
    /// </summary>
    public void OpenResultWindow()
    {
        Global.noAds = false;
        GameController.instance.playerObj.isMoving = false;
        DisableInterface();
        _ShowResultsOrVideo.Show();
    }

    /// <summary>
    /// Closes the bonus window in daily race and the normal result window otherwise.
    /// </summary>
    public void CloseResultWindow()
    {
        Global.noAds = true;
        if (Global.playModeType != Global.PlayModeType.daily_race)
            resultWindow.SetActive(false);
        else
            resultBonusWindow.SetActive(false);
    }

    /// <summary>
    /// The player car object is deactivated while the revive window is up.
    /// </summary>
    public void OpenReviveWindow()
    {
        GameController.instance.playerObj.gameObject.SetActive(false);
        DisableInterface();

        reviveWindow.Show();
    }

    /// <summary>
    /// Overload that uses white text.
    /// </summary>
    public void ShowFloatingText(Vector3 screenPos, int count, bool point)
    {
        ShowFloatingText(screenPos, count, point, Color.white);
    }

    /// <summary>
    /// No floating text in free mode. After the viewport conversion, x and y are replaced by fixed
    /// values, so only the converted z is kept.
    /// </summary>
    public void ShowFloatingText(Vector3 screenPos, int count, bool point, Color textColor)
    {
        if (Global.playModeType == Global.PlayModeType.free_mode)
            return;

        GameObject floatingText = Instantiate(point ? pointsFloatingText : cashFloatingText);
        FloatingText floatingScript = floatingText.GetComponent<FloatingText>();
        floatingScript.textMesh.text = "+ " + count.ToString();
        floatingScript.SetColor(textColor);
        Vector3 screen = MultiTouchManager.instance.interfaceCamera.ViewportToWorldPoint(screenPos);
        screen.x = 4350f;
        screen.y = 0;
        floatingScript.transform.position = screen;
    }

    public void ShowFloatingTextTimer(string count)
    {
        Color textColor = Color.white;
        // Computed before the free-mode check; all three coordinates are overwritten below, so it
        // does not change the final position.
        Vector3 screenPos = GameController.instance.carCamera.GetComponent<Camera>().WorldToViewportPoint(GameController.instance.playerObj.transform.position);

        if (Global.playModeType == Global.PlayModeType.free_mode)
            return;

        GameObject floatingTextTimer = Instantiate(timeFloatingText);
        FloatingText floatingScript = floatingTextTimer.GetComponent<FloatingText>();
        floatingScript.textMesh.text = "+ " + count.ToString() + "s";
        floatingScript.SetColor(textColor);
        Vector3 screen = MultiTouchManager.instance.interfaceCamera.ViewportToWorldPoint(screenPos);
        screen.x = 4350f;
        screen.y = 0;
        screen.z = 0;
        floatingScript.transform.position = screen;
    }

    /// <summary>
    /// The combo panel slides left into view once the count passes 1 and back right when it drops
    /// below 2. showed[3] ensures each relative move happens once per change. A nonzero count also
    /// resets the flash alpha to 1 and updates the text; a count of 0 leaves both.
    /// </summary>
    public void SetComboCount(int count)
    {
        if (!showed[3])
        {
            if (count > 1)
            {
                MoveBonus(BonusType.combo, MoveType.left);
                showed[3] = true;
            }
        }
        else
        {
            if (count < 2)
            {
                MoveBonus(BonusType.combo, MoveType.right);
                showed[3] = false;
            }
        }
        if (count != 0)
        {
            Color flashColor = comboFlash.material.color;
            flashColor.a = 1f;
            comboFlash.material.color = flashColor;
            comboText.text = count.ToString();
        }
    }

    /// <summary>
    /// Escape handler for the over-100 popup; play resumes through the same countdown as Pause.
    /// </summary>
    private void CloseTutorialPopup()
    {
        over100Popup.SetActive(false);
        StartCounting(EndPause);
    }

    /// <summary>
    /// Opens the hard-currency popup in its gas refill mode and suppresses ads while it is open.
    /// </summary>
    public void ShowRefillFuelPopup()
    {
        Global.noAds = true;
        popupBuyHard.SetActive(true);
        popupBuyHard.GetComponent<BuyMoneyPopupController>().RefillGas();
    }

    /// <summary>
    /// The action is kept until BuyPopupConfirm runs it; a later call replaces it.
    /// </summary>
    public void ShowBuyPopup(string name, int price, EmptyDelegate completeAction, ShopManager.CurrencyType currencyType = ShopManager.CurrencyType.soft)
    {
        popupBuy.gameObject.SetActive(true);
        popupBuy.SetTexts(name, price, currencyType);
        buyConfirmAction = completeAction;
    }

    private void BuyPopupBack()
    {
        popupBuy.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs the stored action if there is one, then closes the popup either way.
    /// </summary>
    private void BuyPopupConfirm()
    {
        if (buyConfirmAction != null)
        {
            buyConfirmAction();
        }
        BuyPopupBack();
    }
    /// <summary>
    /// Suppresses ads and opens the hard-currency popup with the amount and currency.
    /// </summary>
    public void ShowBuyHardPopup(int money, ShopManager.CurrencyType currency = ShopManager.CurrencyType.hard)
    {
        Global.noAds = true;
        popupBuyHard.SetActive(true);
        popupBuyHard.GetComponent<BuyMoneyPopupController>().SetMoney(money, currency);
    }
    /// <summary>
    /// Closes that popup and allows ads again.
    /// </summary>
    public void BuyMoneyPopupBack()
    {
        Global.noAds = false;
        popupBuyHard.SetActive(false);
    }

    /// <summary>
    /// Forwarded to the result window if it is active, otherwise to the summary; nothing happens if
    /// neither is active.
    /// </summary>
    public void GasTimerStop()
    {
        if (resultWindow.activeSelf)
            resultWindow.GetComponent<ResultWindow>().GasTimerStop();
        else if (resultSummary.activeSelf)
            resultSummary.GetComponent<ResultWindow>().GasTimerStop();
    }

    /// <summary>
    /// Refreshes the currency panel of whichever result window is active, checking the result
    /// window first.
    /// </summary>
    public void UpdateMoney()
    {
        if (resultWindow.activeSelf)
            resultWindow.GetComponent<ResultWindow>().currencyPanel.UpdateAll();
        else if (resultSummary.activeSelf)
            resultSummary.GetComponent<ResultWindow>().currencyPanel.UpdateAll();
    }

}
