/*
 * Declares the tuning and tally state for a one-wheel driving button built on GameBoolButton.
 * Static fields hold the brake, turn and score modifiers, the running counters for distance,
 * wrong-way time, speeding and near misses, and the cash given per category. Serialized fields
 * hold the activation speed, standing and reactivation times, and the icon and cooldown visuals.
 */
using UnityEngine;

public class OneWheelDrivingButton : GameBoolButton {

    public static float s_BrakeMod          = 0.5f;
    public static float s_TurnMod           = 0.5f;
    
    public static float s_OneWheelSpeedingScoreMod      = 1f;
    public static float s_OneWheelNearMissScoreMod      = 1f;
    public static float s_OneWheelWrongWayScoreMod      = 1f;
    /// <summary>
    /// Distance since s_LastPosition along the player's world x, in meters; for example, player x
    /// 250, last position 50 and meter 10 give 20.
    /// </summary>
    public static float s_DistanceTravelledOnce         { get { return (GameController.instance.playerObj.transform.position.x - s_LastPosition) / Global.meter; } }
    public static float s_LastPosition;
    public static float s_DistanceTravelled;
    public static float s_WrongWayTime;
    public static float s_SpeedingTime;
    public static int s_NearMisses;
    public static int s_NearMissScore;

    public static int s_CashDistanceTravelled       = 10;
    public static int s_CashWrongWayDriving         = 10;
    public static int s_CashNearMisses              = 10;
    public static int s_CashSpeeding                = 10;

    [SerializeField]
    private float _ActivationSpeed = 100f;
    [SerializeField]
    private float _StandingTime = 2f;
    [SerializeField]
    private float _ReactivationTime = 5f;

    [SerializeField]
    private SpriteRenderer _Icon;
    [SerializeField]
    private Color _ActiveColor;
    [SerializeField]
    private Color _InactiveColor;
    [SerializeField]
    private MeshRenderer _CooldownIndicator;
    [SerializeField]
    private TextMesh _CooldownTimer;

    /// <summary>
    /// Static, so every instance shares the same duration, timer and active state.
    /// </summary>
    private static float duration = 0;
    private static float timer = 0;

    static bool _IsActive = true;

    private float _LastSpeedingTime;
    private float _LastWrongWayTime;
    private int _LastNearMissScore;
    private static System.Action _OnCountDownFinished = null;

    static bool _IsOnOneWheel = false;

}
