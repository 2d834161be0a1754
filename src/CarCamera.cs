/*
 * Keeps the camera beside a target car each LateUpdate. Once the game is over or the car is
 * resetting, it stops following and drifts along x at a speed that decays to zero. StartCamera
 * must run first: it caches the shake component and per-car tuning values, and it picks the parent
 * and offsets for third- or first-person view. Accelerate scales shake with speed, Turn tilts the
 * camera, Stand eases it between its starting and active offsets, and Crash stops sounds and plays
 * a delayed landing sound.
 */
using UnityEngine;
using System.Collections;
using VacuumShaders.CurvedWorld;

public class CarCamera : MonoBehaviour
{
    public enum CrashDirection {
        Crash_Right,
        Crash_Left
    };

    public Transform targetTrans;
    public AnimationCurve curve;
    [SerializeField] private AnimationCurve _TurnRotation;

    public Vector3 cameraDelta; //Camera's relative position from target object.
    public Vector3 cameraDeltaStarting;
    public Vector3 cameraRotationStarting;
    public float cameraPositionHorizontal;

    [System.NonSerialized]
    public float speed = .2f;

    float currentEvaluation;
	ShakeCam shakeCam;
    bool standing = false;
    GameObject _PoliceLights;

    // Rotation variables
    // Turning
    private float _MaxAngle = 5.0f;
    private float _CameraTurnMovement = 0.1f;
    // Acceleration
    private float _CameraAccelerationMovement = 0.1f;
    // Braking
    private float _CameraBrakingMovement = 0.1f;

    // Shake
    [RangeAttribute(1, 20)]
    [SerializeField] private float _MaxShakeRotation = 5.0f;
    [RangeAttribute(0, 5)]
    [SerializeField] private float _MaxShakePosition = 0.15f;

    // Crashing
    [SerializeField] private float _CrashLAndingDelay = 1.35f;

    private Vector3 startDelta;
    private float deceleration;
    private bool startCamera = false;
    private float time;
    private bool justOnce;

    //Camera movements
    void LateUpdate()
    {
        // Following only happens while play is live; the z coordinate comes from
        // cameraPositionHorizontal rather than cameraDelta.z.
        if (!GameController.instance.gameOver && targetTrans != null && !GameController.instance.carResetting)
        {
            if (!startCamera)
            {
                transform.position = new Vector3(targetTrans.position.x + cameraDelta.x, targetTrans.position.y + cameraDelta.y, targetTrans.position.z + cameraPositionHorizontal);
            }

            // Cleared so that the next game over recomputes deceleration from the speed at that
            // moment.
            justOnce = false;
        }
        else
        {
            if (!justOnce)
            {
                // Half the current speed per second, so the drift takes about two seconds to stop:
                // for example, speed 0.2 gives deceleration 0.1, and 0.2 / 0.1 = 2 s.
                deceleration = 50.0f * speed / 100.0f; //This part of the script controls how fast the camera stops upon game over.//
                justOnce = true;
            }
            else
            {
                speed -= Time.deltaTime * deceleration;
                if (speed < 0) speed = 0;
            }
            // Speed is clamped at zero above, so the camera never drifts backwards.
            transform.position = new Vector3(transform.position.x + Global.GetUnitySpeed(speed) * Time.deltaTime, transform.position.y, transform.position.z);
        }
    }

    private void Awake()
    {
        // Start reads this reference, so it has to be found in Awake.
        _PoliceLights = transform.FindChild("PoliceLightFlares").gameObject;
    }

    void Start()
    {
        _PoliceLights.SetActive(Global.playModeType == Global.PlayModeType.daily_race);
        if(CurveWorldManager.Instance != null)
        {
            CurveWorldManager.Instance.SetPivotPoint(transform);
        }
    }

    public void SetStartValues()
	{
        if (targetTrans != null)
        {
            // cameraDeltaStarting.z is used as a pitch angle here, not as a position, and the z
            // position is set to 0.
            gameObject.transform.eulerAngles = new Vector3(cameraDeltaStarting.z, 90f, 0f);
            transform.position = new Vector3(targetTrans.position.x + cameraDeltaStarting.x, targetTrans.position.y + cameraDeltaStarting.y, 0);
        }
	}

    public void StartCamera()
    {
		shakeCam = GameController.instance.playerObj.cameraHolder.GetComponent<ShakeCam>();

        // Car stat values
        _MaxAngle = TSVManager.instance.CameraMaxAngle(PlayerCarControl.carID);
        _CameraTurnMovement = TSVManager.instance.CameraTurnMove(PlayerCarControl.carID);
        _CameraAccelerationMovement = TSVManager.instance.CameraAccelerationMove(PlayerCarControl.carID);
        _CameraBrakingMovement = TSVManager.instance.CameraBrakingMove(PlayerCarControl.carID);

        // No shake at first; Accelerate later sets ranges that scale with speed.
        shakeCam.rotationShakeRange = Vector3.one;
        shakeCam.positionShakeRange = Vector3.zero;

        // Third person parents the camera to GameController with a fixed offset. First person
        // parents it to the car's camera holder, adds cameraDelta.z as pitch and turns it -90
        // degrees in yaw.
        if (!Global.isFPP)
        {
            transform.SetParent(GameController.instance.transform);

            cameraDelta = new Vector3(-7.48f, 3.3f, 5f);
            cameraPositionHorizontal = 0f;
            transform.localEulerAngles = cameraRotationStarting;
        }
        else
        {
            transform.SetParent(GameController.instance.playerObj.cameraHolder);
            cameraDelta = new Vector3(0.02f, 1.44f, -1.35f); 
            cameraPositionHorizontal = 0.42f;
            transform.localEulerAngles = cameraRotationStarting + new Vector3(cameraDelta.z, -90f, 0f);
        }

        shakeCam.type = ShakeCam.NoiseType.Dual;
    }

    public void Stand(bool stand){
        // A repeated call with the same state is ignored. Otherwise StopAllCoroutines cancels any
        // opposite transition, and currentEvaluation carries on from where that one stopped.
        if(stand == standing) return;
        StopAllCoroutines();
        StartCoroutine("Standing", stand);
        standing = stand;

    }

    public void Accelerate(float acceleration) 
    {
        Vector3 camPosition = transform.localPosition;
        camPosition.z = DebugController.sCamFront;

        // Shake cannot be changed until StartCamera has cached shakeCam.
        if (shakeCam == null)
            return;

        // For example, SpeedRatio 0.5 and _MaxShakeRotation 5 give a range of 2.5 on each axis.
        float rotation = GameController.instance.playerObj.SpeedRatio * _MaxShakeRotation;
        shakeCam.rotationShakeRange = new Vector3(rotation, rotation, rotation);

        float position = GameController.instance.playerObj.SpeedRatio * _MaxShakePosition;
        shakeCam.positionShakeRange = new Vector3(position, position, position);
    }

    public void Turn(float turn) 
    {
        Vector3 rotation = transform.localEulerAngles;
        // With _MaxAngle 5, a curve value of 0.6 and turn -1, the roll becomes -3 degrees.
        float maxZRotAngle = _MaxAngle * _TurnRotation.Evaluate(GameController.instance.playerObj.SpeedRatio);
        rotation.z = turn * maxZRotAngle;
        transform.localEulerAngles = rotation;
    }
    //Camera movements

    public void Crash(CrashDirection direction = CrashDirection.Crash_Right)
    {
        // A crash is ignored while the crash animation is playing, so the sounds don't repeat.
        if(_Animation.isPlaying) {
            return;
        }

        SoundManager.instance.StopHornSound();
        SoundManager.instance.PlayCrashSound();
        EngineSoundController.instance.StopEngine();
        
        // Remove all shake while crash animation is playing
        shakeCam.type = ShakeCam.NoiseType.None;

        // Only first person plays the animation; disabling this component also stops LateUpdate
        // from moving the camera.
        if(Global.isFPP) {
            _Animation.Play("Crash");
            enabled = false;
        }

        // Add delay to second sound
        Invoke("PlayCrashLandingSound", _CrashLAndingDelay);
    }

    

    void PlayCrashLandingSound() {
        SoundManager.instance.PlayCrashLandingSound();
    }


    public void StopAnimation(){
        _Animation.Stop();
    }

    [SerializeField] private Animation _Animation;

    /// <summary>
    /// Moves along curve using unpaused frame time: standing takes 1.5 s and going back takes 1.333
    /// s. The loop ends once the evaluation leaves 0..1, and the clamp after it leaves an exact
    /// endpoint for the next transition.
    /// </summary>
    IEnumerator Standing(bool stand){
        while(true){
            yield return null;
            if(GameController.instance.isPaused) {
            	continue;
            }
            if(stand){
                currentEvaluation += Time.deltaTime / 1.5f;
            }else{
                currentEvaluation -= Time.deltaTime / 1.333f;
            }
            if(currentEvaluation > 1 || currentEvaluation < 0) break;
            float value = curve.Evaluate(currentEvaluation);
            transform.localPosition = Vector3.Lerp(cameraDeltaStarting, cameraDelta, value);
        }
        currentEvaluation = Mathf.Clamp01(currentEvaluation);
    }
}
