/*
 * Drives the player's car each frame: it turns input flags into braking, accelerating or coasting,
 * moves speed through a table of gears with per-gear curves, then moves, yaws and rolls the car
 * and keeps it between the outer barriers. Update is the hub. It returns early when the game is
 * over, resetting or paused, runs the state switches, then calls the overtake, barrier, wheel,
 * RPM, body-roll and hand-animation helpers in a fixed order. Overtakes are found by comparing
 * collider bounds with each tagged traffic car, and are scored in combos that expire after ResetT
 * seconds. Contact with a traffic car is either a soft collision, which respawns the car through
 * Invoke("RestartCar") and Blink, or a crash, which depending on mode and lives also respawns or
 * ends the run. Start calls the static GetValuesFromTSV, which loads the tuning values from
 * TSVManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using VelneroUtils;

/// <summary>
/// currentSpeed, turnValue, carCollider, isMoving, backward, maxSpeed and the wheel fields are used
/// here without being declared in this class, so they are inherited from CarController.
/// </summary>
public class PlayerCarControl : CarController
{
	private const float speed100kmh = 6.34f;
	private const float maxAcceleration = 0.35f;
	/// <summary>
	/// When the magnitude of _AccelerationValue is below this, the camera receives 0 instead, so
	/// small drift around zero does not move it.
	/// </summary>
	private const float minAcceleration = .05f;
	public BarierCollision barierCollision;

	/// <summary>
	/// Ordered table of gears, each covering currentSpeed from minVel to maxVel. Awake takes the
	/// start speed from the first entry and maxSpeed from the last, and the shifting code assumes
	/// the ranges ascend.
	/// </summary>
	public Gear[] gears;

	/// <summary>
	/// Deceleration profile used while braking. See GetCurrentSpeed.
	/// </summary>
	public BreakController brakeController;

	public int speedUpgrade = 0;
	public int steerUpgrade = 0;
	public int brakeUpgrade = 0;
	public int price = 0;

	[NonSerialized]
	public int overTakedCurrent;

	[NonSerialized]
	public int overTaked;

	/// <summary>
	/// Seconds the car holds at a gear's maxVel before shifting up. It also scales the RPM fall
	/// during the shift in UpdateRPM.
	/// </summary>
	public float changeGearTime;

	[NonSerialized]
	public bool isThrottleOn;

	[NonSerialized]
	public bool isBrakesOn;

	[NonSerialized]
	public bool tiltSteering; //false = swipe, true = tilt

	[NonSerialized]
	public bool turnToZero;
	
	/// <summary>
	/// Zero-based. GetCurrentGear reports it plus one.
	/// </summary>
	private int gearIndex;
	/// <summary>
	/// Seconds since braking began, capped at brakeController.timeToMax. It is reset by
	/// StartBraking.
	/// </summary>
	private float breakTime;
	/// <summary>
	/// Countdown while a gear change is under way. Speed is frozen while it is positive.
	/// </summary>
	private float gearTime;
	
	/// <summary>
	/// True from the moment a traffic car is spotted beside the nose until the car's rear passes it
	/// or the tracked car is gone.
	/// </summary>
	private bool overTaking;
	private TrafficCar overTakingCar;
	/// <summary>
	/// Combo window countdown. It is set to ResetT after each pass and runs down in
	/// CheckCloseOverTake.
	/// </summary>
	private float overTakingTime;

	private GyroControl gyro;
	public string carName;

	[NonSerialized]
	public bool hornLoop = false;

	/// <summary>
	/// Countdown to the next red/blue swap while hornLoop is on.
	/// </summary>
	private float policeSignalsTime = 0;

	public GameObject carBody;
	public GameObject lightsBack;
	public GameObject singalRed;
	public GameObject signalBlue;
	public GameObject explosive;
	private GameObject lightsFront;
    public Renderer glassRenderer;
    public Renderer[] bodyRenderers;
	public Material nightGlassMaterial;
	public GameObject stopLights;

	[NonSerialized]
	public float maxCombo = 0;
	[NonSerialized]
	public float maxSpeedInGame = 0;

	[NonSerialized]
	public float overTakedOver130 = 0;

	[NonSerialized]
	public float overTakedOver170 = 0;

	[NonSerialized]
	public float overTakedOver205 = 0;

	/// <summary>
	/// Overtake score parameters. GetValuesFromTSV overwrites them outside daily race mode. Scores
	/// follow NearMissY + NearMissU * (combo - NearMissJ), and the OverTake set is used for cars
	/// with backward set.
	/// </summary>
	private static int NearMissY = 150;
	private static int NearMissU = 150;
	private static int NearMissJ = 1;

	private static int OverTakeO = 400;
	private static int OverTakeP = 400;
	private static int OverTakeA = 1;

	/// <summary>
	/// Length in seconds of the combo window after each overtake.
	/// </summary>
	private static float ResetT = 5f;

	/// <summary>
	/// Per-car multipliers loaded from TSVManager and the garage. This class itself reads only
	/// NearMissScore, to scale overtake points.
	/// </summary>
	public static float NearMissCash = 1f;
	public static float NearMissScore = 1f;

	public static float WrongWayCash = 1f;
	public static float WrongWayScore = 1f;

	public static float SpeedingCash = 1f;
	public static float SpeedingScore = 1f;
	
	/// <summary>
	/// Internal state that Update switches from the input flags. Update stops acceleration whenever
	/// braking is on.
	/// </summary>
	private bool accelerating = false;
	private bool braking = false;

    private bool sharpTurn = false;

    /// <summary>
    /// Position along the current gear's curve. GetCurrentSpeed advances it by deltaTime /
    /// timeToMax, StartAcceleration and UpdateGear re-seed it from currentSpeed, and an upshift
    /// sets it to 0.
    /// </summary>
    private float currentAccelerationTime;

	[SerializeField]
	private WeatherController _weather;

	/// <summary>
	/// Static index used for the per-car lookups in TSVManager and CarsData.
	/// </summary>
	public static int carID;

	[NonSerialized]
	public bool autoAcceleration = true;

	public Animator _Animator;

	public float rotTimeLR = 0.15f;
	public float rotTimeF = 0.25f;
	public float rotTimeB = 0.1f;

	/// <summary>
	/// Largest body roll in degrees that RotateCar applies at full steering.
	/// </summary>
	public float maxRotLR = 4;
	public float maxCarRot = 6;
	
	public float maxRotFB = 3;
	
	/// <summary>
	/// Camera acceleration signal kept in -1..1. It rises while accelerating, falls while braking
	/// and drifts back toward zero while coasting.
	/// </summary>
	private float _AccelerationValue;

	/// <summary>
	/// Multiplied by Global.meter to give the largest gap along z at which a traffic car counts as
	/// being passed.
	/// </summary>
	private float overTakingDistance = 1f;
	
	private float currentRPM = 1000;

	public static int Life_amount;

	/// <summary>
	/// Scales turnValue before it is passed to the hand animator's "Turn" parameter.
	/// </summary>
	private static float _RotationMod = 1f;

	public static float deadZone = 0.05f;

    private static float _CurbSize;
	
	/// <summary>
	/// Smallest absolute turnValue that drives the hand animation. Awake replaces the default from
	/// TSVManager.
	/// </summary>
	private float _MinTurn = 0.005f;

	public static int LifeAmount {
		get {
			return Life_amount;
		}
		set {
			// plus is true when the count goes down (for example 3 to 2) and false when it rises
			// or stays the same. The setter refreshes the lives UI on every assignment, so
			// GameInterface.instance must exist.
			bool plus = Life_amount > value;
			Life_amount = value;
			GameInterface.instance.UpdateLifes (plus);
		}
	}

	[SerializeField]
	private float _AccelerationSpeed = 1f;

	public Transform cameraHolder;

	[Range(0.0f, .01f)]
	[SerializeField]
	private float _MouseSensitivity = 0.002f;
	private bool mouseToggle = false;

	[SerializeField]
	private float _rotationMultiplier = 0.9f;

	/// <summary>
	/// Mouse x anchor. Mouse steering uses the offset from this point, not the movement in each
	/// frame.
	/// </summary>
	private float _LastMousePos;

	public GameObject goTPP;
	public GameObject goFPP;

	public Tachometer tachometerSpeed;
	public Tachometer tachometeMotorRotation;

	/// <summary>
	/// Current visibility phase of the respawn blink.
	/// </summary>
	private bool show = true;

	private float _tempTurnValue;
	
	/// <summary>
	/// Swaps the first- and third-person models and their colliders. carCollider is reassigned, so
	/// every bounds-based check (overtakes, barriers, horn) follows the active view. Both colliders
	/// must be assigned, because they are not null-checked.
	/// </summary>
	public void ChangeBody()
	{
		if(Global.isFPP)
		{
			if (goFPP != null)
				goFPP.SetActive(true);
			if (goTPP != null)
				goTPP.SetActive(false);

			carCollider = fppCollider;
			tppCollider.enabled = false;
			fppCollider.enabled = true;
		}
		else
		{
			if (goFPP != null)
				goFPP.SetActive(false);
			if (goTPP != null)
				goTPP.SetActive(true);
			
			carCollider = tppCollider;
			tppCollider.enabled = true;
			fppCollider.enabled = false;
		}
	}

	void LateUpdate()
	{
	}
	
	public int GetCurrentGear()
	{
		return gearIndex+1;
	}

	/// <summary>
	/// Casts a ray from the collider centre along world +x, the direction Translate moves the car
	/// at yaw 90, for 3.5 * 7.6 units. It hits only the car's own layer, and it asks a traffic car
	/// it hits to change track.
	/// </summary>
	public void Horn()
	{
		Vector3 pos = carCollider.bounds.center;
		Ray ray = new Ray(pos, Vector3.right);
		RaycastHit hit;

		if (Physics.Raycast (ray, out hit, 3.5f * 7.6f, 1 << this.gameObject.layer)) {
			if(hit.collider.gameObject.GetComponent<TrafficCar>())
				hit.collider.gameObject.GetComponent<TrafficCar>().TryChangeTrack();
		}
	}

	/// <summary>
	/// The flare's local pose is read before SetParent and reapplied afterward. SetParent keeps
	/// world position by default, so without this the prefab's offset would not be kept relative to
	/// the car.
	/// </summary>
	void Start () {
        EngineSoundController.instance.StartEngine(1000f);
        barierCollision = BarierCollision.none;
		_rotationMultiplier = TSVManager.instance.GetRotationMultiplier (StageController.s_currentStageID);

		GameObject headLight = GameObject.Instantiate(Resources.Load<GameObject>("flareNew"));
		
		Vector3 pos = headLight.transform.localPosition;
		Quaternion rot = headLight.transform.localRotation;
		headLight.transform.SetParent(this.transform);
		headLight.GetComponent<XPosChanger>().xTarget = carCollider.transform.parent;
		headLight.transform.localPosition = pos;
		headLight.transform.localRotation = rot;
		lightsFront = headLight;
		lightsFront.SetActive(false);

        // Front lights are on in the night city scene or when the stage's time-of-day value is 2.
        // Blink repeats the same test when a respawn ends.
        if (Global.sceneType == Global.SceneType.night_city || TSVManager.instance.GetTimeOfDay(StageController.s_currentStageID) == 2)
        {
			lightsFront.SetActive(true);
        }

		_LastMousePos = Input.mousePosition.x;
		
		GetValuesFromTSV ();

		if(Global.isFPP)
		{
			if (goFPP != null)
				goFPP.SetActive(true);
			if (goTPP != null)
				goTPP.SetActive(false);
		}
		else
		{
			if (goFPP != null)
				goFPP.SetActive(false);
			if (goTPP != null)
				goTPP.SetActive(true);
		}

		if (smoke != null)
			smoke.SetActive(false);
	}

	/// <summary>
	/// In daily race mode only Global.dailyReward is set, and every other static keeps its previous
	/// value. Lives are refilled only outside story mode in the one_line and two_line modes. The
	/// values are static, so they persist between car instances.
	/// </summary>
	public static void GetValuesFromTSV()
	{
		if(Global.playModeType == Global.PlayModeType.daily_race)
		{
			Global.dailyReward = TSVManager.instance.CashNearMiss(StageController.s_currentStageID);
		}
		else
		{
			NearMissY = TSVManager.instance.NearMissY;
			NearMissU = TSVManager.instance.NearMissU;
			NearMissJ = TSVManager.instance.NearMissJ;
			
			OverTakeO = TSVManager.instance.OverTakeO;
			OverTakeP = TSVManager.instance.OverTakeP;
			OverTakeA = TSVManager.instance.OverTakeA;

			ResetT = TSVManager.instance.ResetT;

			if(!Global.isStoryMode)
			{
				if(Global.playModeType == Global.PlayModeType.one_line || Global.playModeType == Global.PlayModeType.two_line)
					LifeAmount = GarageController.CurrentCarInfo.totalLives;
			}
			
			NearMissCash = TSVManager.instance.GetCarNearMissCash(carID);
			NearMissScore = GarageController.CurrentCarInfo.nearMissBonus;

			WrongWayCash = TSVManager.instance.GetCarWrongWayCash(carID);
			WrongWayScore = GarageController.CurrentCarInfo.wrongWayBonus;

			SpeedingCash = TSVManager.instance.GetCarSpeedingCash(carID);
			SpeedingScore = GarageController.CurrentCarInfo.speedingBonus;

			_RotationMod = TSVManager.instance.RotationMod(carID);

            _CurbSize = TSVManager.instance.Curb((int)Global.sceneType);
        }
	}

	/// <summary>
	/// Resumes the gear curve at the point that matches the current speed, so acceleration
	/// continues from where the car is and does not jump to the gear's minVel.
	/// </summary>
	private void StartAcceleration()
	{
		accelerating = true;
        currentAccelerationTime = GetCurrentValue();
	}

	/// <summary>
	/// Searches downward from the current gear for the first gear whose range contains
	/// currentSpeed. It never shifts up, and if no gear matches, the gear is left unchanged.
	/// </summary>
	private void UpdateGear()
	{
		for(int i = gearIndex; i >= 0; --i)
		{		
			if ( currentSpeed >= gears[i].minVel && currentSpeed <= gears[i].maxVel) {
				GearIndex = i;
                currentAccelerationTime = GetCurrentValue();
				break;
			}
		}
	}

	/// <summary>
	/// Outside a shift, RPM is linear in speed within the gear. For a gear at 20..60 with RPM
	/// 1000..5000, speed 40 gives t 0.5 and 3000 RPM. t is capped at 1 but not floored.
	/// </summary>
	private void UpdateRPM()
	{
		if(gearTime <=0 )
		{
			float t = (currentSpeed - gears[gearIndex].minVel) / (gears[gearIndex].maxVel - gears[gearIndex].minVel);
			if(t > 1)
				t = 1;
			currentRPM = (gears[gearIndex].maxRPM - gears[gearIndex].minRPM) * t + gears[gearIndex].minRPM;
			EngineSoundController.instance.SetRPM(currentRPM);
		}
		else
		{
			// During a shift, gearTime counts down from changeGearTime, so RPM falls from this
			// gear's maxRPM toward the next gear's minRPM. For 5000 and 2000, halfway gives 3500.
			// gearIndex+1 exists because gearTime is only set below the top gear.
			currentRPM = gears[gearIndex+1].minRPM + (gears[gearIndex].maxRPM - gears[gearIndex + 1].minRPM) * (gearTime / changeGearTime);
			EngineSoundController.instance.SetRPM(currentRPM);
		}
	}

	private void StopAcceleration()
	{
		accelerating = false;
	}
	
	private void StartBraking()
	{
		braking = true;
        // breakTime restarts at 0 so each brake press begins at the start of the brake curve.
        breakTime = 0;
		lightsBack.SetActive(true);
		if (stopLights != null)
			stopLights.SetActive (true); 
		SoundManager.instance.PlayBrakeSound();
	}
	
	private void StopBraking()
	{
		// The gear is chosen again before the flag is cleared, because braking may have left the
		// speed below the current gear's range.
		UpdateGear();
		braking = false;
		lightsBack.SetActive(false);
		if (stopLights != null)
			stopLights.SetActive (false);
	}

	/// <summary>
	/// Steps through the curve 0.001 at a time, up to about 1001 evaluations, and returns the first
	/// position whose mapped speed reaches currentSpeed. It returns 0 if the curve never reaches
	/// it.
	/// </summary>
	private float GetCurrentValue()
	{
		for(float i = 0; i <= 1; i+= 0.001f)
		{
			if(gears[gearIndex].curve.Evaluate(i) * (gears[gearIndex].maxVel - gears[gearIndex].minVel) + gears[gearIndex].minVel >= currentSpeed){
				return i;
			}
		}
		return 0f;
	}
	
	/// <summary>
	/// Braking subtracts a deceleration rate that grows along the brake curve from brake minVel to
	/// maxVel. For min 20, max 80 and t 0.5, the rate is 50 per second, about 0.83 per frame at 60
	/// fps. Accelerating returns an absolute speed read from the gear curve. Coasting loses one
	/// unit per second.
	/// </summary>
	private float GetCurrentSpeed()
	{
		if(braking)
		{
			float t = brakeController.curve.Evaluate(breakTime / brakeController.timeToMax);
			float val = t * (brakeController.maxVel - brakeController.minVel) + brakeController.minVel;
			return currentSpeed - val * Time.deltaTime;
		}

		if(accelerating)
		{
			currentAccelerationTime += Time.deltaTime / gears[gearIndex].timeToMax;
			float t = gears[gearIndex].curve.Evaluate(currentAccelerationTime);
			return t * (gears[gearIndex].maxVel - gears[gearIndex].minVel) + gears[gearIndex].minVel;
		}

		return currentSpeed - Time.deltaTime;
	}

	private void CheckCloseOverTake()
	{
		// Below speed 100, overtaking is disabled: the combo is banked into maxCombo and cleared
		// along with any pass that is under way.
		if (currentSpeed < 100) {
			if (overTakedCurrent > maxCombo) {
				maxCombo = overTakedCurrent;
			}
			overTaking = false;
			overTakingTime = 0;
			overTakedCurrent = 0;
			return;
		}

		if (overTakingTime > 0) {
			overTakingTime -= Time.deltaTime;

			// When the window crosses zero, the combo is banked and reset. overTakingTime then
			// stays negative, so the similar block in Update runs every frame until the next pass
			// sets it to ResetT again.
			if (overTakingTime < 0) {
				if (overTakedCurrent > maxCombo) {
					maxCombo = overTakedCurrent;
				}

				overTakedCurrent = 0;

				GameInterface.instance.SetComboCount(overTakedCurrent);
			}
		}


		if (!overTaking) {
			// Detection phase. A traffic car qualifies when the player's nose (bounds max x) is
			// inside its length and the nearer end-to-end gap along z is below overTakingDistance
			// meters. If several qualify, the last one in the scan is tracked.
			GameObject[] objs = GameObject.FindGameObjectsWithTag ("TrafficCar");
			
			for (int i = 0; i < objs.Length; i++) {
				TrafficCar tc = objs [i].GetComponent<TrafficCar> ();

				if (tc != null) {
					if (carCollider.bounds.max.x > tc.carCollider.bounds.min.x) {
						if (carCollider.bounds.max.x < tc.carCollider.bounds.max.x) {
							float dist1 = Mathf.Abs (carCollider.bounds.min.z - tc.carCollider.bounds.max.z);
							float dist2 = Mathf.Abs (carCollider.bounds.max.z - tc.carCollider.bounds.min.z);
							float tcDist = dist1 < dist2 ? dist1 : dist2;
							if (tcDist < Global.meter * overTakingDistance) {
								overTakingCar = tc;
								overTaking = true;
							}
						}
					}
				}
			}
		} 
		else {
			if(overTakingCar != null)
			{
				// A pass completes once the player's rear (bounds min x) is beyond the traffic
				// car's front.
				if(carCollider.bounds.min.x > overTakingCar.carCollider.bounds.max.x)
				{
					overTakedCurrent++;

					// The combo counter is shown only from the second pass in a chain.
					if(overTakedCurrent > 1)
					{
						GameInterface.instance.SetComboCount(overTakedCurrent);
					}

					overTaked++;

					if(Global.isStoryMode)
						StageController.Current.OnOverTake();

					if(currentSpeed >= 205)
					{
						overTakedOver205++;
						overTakedOver170++;
						overTakedOver130++;
					}
					else if(currentSpeed >= 170)
					{
						overTakedOver170++;
						overTakedOver130++;
					}
					else if(currentSpeed >= 130)
					{
						overTakedOver130++;
					}

					SoundManager.instance.PlayOvertakeSound();

					if(Global.playModeType != Global.PlayModeType.daily_race)
					{
						int score = 0;

						// With the default values, the second non-backward pass in a combo scores
						// 150 + 150 * (2 - 1) = 300, and NearMissScore 1 leaves it at 300.
						if(overTakingCar.backward)
							score = (OverTakeO + OverTakeP * (overTakedCurrent - OverTakeA));
						else
							score = (NearMissY + NearMissU * (overTakedCurrent - NearMissJ));

						score = Mathf.RoundToInt(score * NearMissScore);
						
						GameInterface.instance.ShowFloatingText(GameController.instance.carCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position), score, true);
						GameController.instance.AddScore(score);
					}
					else
					{
						// Daily race shows the cash reward, doubled when either double-money
						// preference is 1, but adds no score here.
						int cash = Global.dailyReward;
						
						if(PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
						{
							cash *= 2;
						}
						
						GameInterface.instance.ShowFloatingText(GameController.instance.carCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position), cash, false);
					}

					overTaking = false;
					// Opens or refreshes the combo window. The next pass within ResetT seconds
					// extends the chain.
					overTakingTime = ResetT;
					return;
				}
			}

			// A tracked car that has been destroyed compares equal to null, so tracking is dropped
			// and scanning resumes.
			if(overTakingCar == null){
				overTaking = false;
			}
		}
	}

	/// <summary>
	/// Awake runs before Start, so gears and preferences are ready first. A "steering" preference
	/// of 0 or unset selects tilt steering.
	/// </summary>
	void Awake()
	{
		currentSpeed = gears[0].minVel;
		autoAcceleration = PlayerPrefs.GetInt("acceleration", 0) == 0;
		tiltSteering = PlayerPrefs.GetInt("steering", 0) == 0;

		maxSpeed = gears [gears.Length - 1].maxVel;

		gyro = GyroControl.Instance;

		_MinTurn = TSVManager.instance.TiltXCount(0);
	}
	
	/// <summary>
	/// Soft collision. Motion stops, the traffic car's x offset is recorded before the car is
	/// removed, and RestartCar is scheduled after 3 seconds. Clearing overTakingCar stops the
	/// struck car from being scored as a pass.
	/// </summary>
	void CarCollision(TrafficCar trafficCar)
	{
		if (trafficCar == null)
			return;

		if (overTakingCar == trafficCar)
			overTakingCar = null;

		isMoving = false;
		removingTrafficCarAfterCrash = true;
		dist = trafficCar.transform.position.x - transform.position.x;
		removedCar = trafficCar;
		Invoke ("RestartCar", 3f);

		trafficCar.RemoveCar (true);
		EngineSoundController.instance.StopEngine();
	}


	void CarCrash(TrafficCar trafficCar)
	{
		// The isMoving guard ignores further contacts while a crash is already being handled.
		if (isMoving == false)
			return;

		GameController.instance.crashes++;

		GameInterface.instance.hornButton.gameObject.SetActive (false);

		// The crash is survivable in story, free, time challenge and daily race modes, or when
		// more than one life remains. Lives are spent only outside story mode, and the rest is
		// handled like a soft collision plus the crash camera.
		if(Global.isStoryMode || Global.playModeType == Global.PlayModeType.free_mode || Global.playModeType == Global.PlayModeType.time_challenge || Global.playModeType == Global.PlayModeType.daily_race || LifeAmount > 1)
		{
			if(!Global.isStoryMode)
				LifeAmount--;

			GameController.instance.carCamera.Crash(turnValue > 0 ? CarCamera.CrashDirection.Crash_Right : CarCamera.CrashDirection.Crash_Left);
			if(deathAnimation != null) deathAnimation.Play();

			CarCollision(trafficCar);
			
			if(Global.isStoryMode)
				StageController.Current.OnCrash(false);
			
			return;
		}

		if (overTakingCar == trafficCar)
			overTakingCar = null;

		

		GameController.instance.gameOver = true;

		SoundManager.instance.StopHornSound();

		PlayerPrefs.SetInt ("deadCount", PlayerPrefs.GetInt ("deadCount", 0) + 1);
		
		// Game over. An explosion is placed at each car, 75% of the collider's top height and
		// moved back by 40% of its length. The second explosion is parented to the traffic car so
		// it moves with it. The revive window opens 1 second later.
		GameObject exp = Instantiate(explosive);
		Vector3 pos = gameObject.transform.position;
		pos.y = carCollider.bounds.max.y * 0.75f;
		pos.x -= carCollider.bounds.size.x * 0.4f;
		exp.transform.position = pos;

		exp = Instantiate(explosive);
		pos = trafficCar.gameObject.transform.position;
		pos.y = trafficCar.carCollider.bounds.max.y * 0.75f;
		pos.x -= trafficCar.carCollider.bounds.size.x * 0.4f;
		exp.transform.position = pos;
		exp.transform.parent = trafficCar.transform;

        
		trafficCar.BlackOut();
		trafficCar.Jump(3f);
		GameController.instance.carCamera.Crash(turnValue > 0 ? CarCamera.CrashDirection.Crash_Right : CarCamera.CrashDirection.Crash_Left);
		if(deathAnimation != null)
		{
			deathAnimation.Play();
		}
		
		Shake shake = GameController.instance.carCamera.gameObject.AddComponent<Shake>();
		shake.StartShake(.013f, 0f, 0f, false);
		GameController.instance.carCamera.speed = 30f;
		
		GameInterface.instance.Invoke("OpenReviveWindow",1f);
		
		turnValue = 0f;
		currentSpeed = 0;
	}

	public GameObject leftSparcles;

	public GameObject rightSparcles;

	public GameObject smoke;

	public Animation deathAnimation;
	
	/// <summary>
	/// Shows the sparks for one second of scaled game time. BarrierCrash starts it only when the
	/// sparks are inactive, so at most one runs per side.
	/// </summary>
	IEnumerator ActiveSparcles(GameObject sparcles)
	{
		sparcles.SetActive (true);
		float time = 0f;
		
		while (time < 1f)
		{
			time += Time.deltaTime;
			yield return null;
		}
		
		sparcles.SetActive (false);
	}

	public Collider tppCollider;
	public Collider fppCollider;

	void BarrierCrash()
	{
		// distX is 0, so the collider width terms add nothing and the limits apply to the car's
		// pivot.
		float distX = 0;

		// The left limit is the first track's leftLine, with z increasing toward it. The right
		// limit is the last track's rightLine. Touching either limit clamps z, plays the sound
		// once, stops acceleration and sets barierCollision. While the state is not none, Update
		// keeps braking on.
		if (barierCollision == BarierCollision.none) {
			//left barier crash
			if (transform.position.z + carCollider.bounds.size.x * distX >= GameController.instance.tracks [0].leftLine.transform.position.z) {
				Vector3 pos = transform.position;
				pos.z = GameController.instance.tracks [0].leftLine.transform.position.z - carCollider.bounds.size.x * distX;
				transform.position = pos;

				if (barierCollision == BarierCollision.none) {
					SoundManager.instance.PlayCollisionSound ();
				}

				barierCollision = BarierCollision.left;

				StopAcceleration ();
			}
            //right barier crash
            else if ((transform.position.z - carCollider.bounds.size.x * distX) <= GameController.instance.tracks [GameController.instance.tracks.Length - 1].rightLine.transform.position.z) {

				Vector3 pos = transform.position;
				pos.z = GameController.instance.tracks [GameController.instance.tracks.Length - 1].rightLine.transform.position.z + carCollider.bounds.size.x * distX;
				transform.position = pos;

				if (barierCollision == BarierCollision.none) {
					SoundManager.instance.PlayCollisionSound ();
				}

				barierCollision = BarierCollision.right;

				StopAcceleration ();
			}
		} else if (barierCollision == BarierCollision.left){
			if(!leftSparcles.activeSelf)
				StartCoroutine(ActiveSparcles(leftSparcles));

			// Contact ends once the car is 0.266 units inside the line. Until then, steering that
			// does not lead away is overridden: the car is pinned to the line and turnValue is
			// pushed positive at _rotationMultiplier per second.
			if(transform.position.z + carCollider.bounds.size.x * distX < GameController.instance.tracks[0].leftLine.transform.position.z - 0.266f)
			{
				barierCollision = BarierCollision.none;
			}
			else
			{
				if(turnValue <= 0)
				{
					Vector3 pos = transform.position;
					pos.z = GameController.instance.tracks [0].leftLine.transform.position.z - carCollider.bounds.size.x * distX;
					transform.position = pos;
					turnValue += _rotationMultiplier * Time.deltaTime;
					
					gameObject.transform.rotation = Quaternion.Euler (gameObject.transform.rotation.x, 
					                                                  turnValue * turnSpeed + (backward ? 270 : 90), 
					                                                  gameObject.transform.rotation.z);
				}

			}

		}
		else {
			if(!rightSparcles.activeSelf)
				StartCoroutine(ActiveSparcles(rightSparcles));

			// Mirror of the left case. turnValue is pushed negative until the car is 0.266 units
			// inside the right line.
			if(transform.position.z - carCollider.bounds.size.x * distX > GameController.instance.tracks[GameController.instance.tracks.Length - 1].rightLine.transform.position.z + 0.266f)
			{
				barierCollision = BarierCollision.none;
			}
			else
			{
				if(turnValue >= 0)
				{
					Vector3 pos = transform.position;
					pos.z = GameController.instance.tracks[GameController.instance.tracks.Length - 1].rightLine.transform.position.z + carCollider.bounds.size.x * distX;
					transform.position = pos;
					turnValue -= _rotationMultiplier * Time.deltaTime;
					
					gameObject.transform.rotation = Quaternion.Euler (gameObject.transform.rotation.x, 
					                                                  turnValue * turnSpeed + (backward ? 270 : 90), 
					                                                  gameObject.transform.rotation.z);
				}
			}

		}
	}

	void ResetTime()
	{
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Outcome table. An oncoming car (backward) always causes a crash. Below 60 the contact is
	/// soft. From 60 to 80 it is soft unless the throttle is held without auto-brake and the
	/// absolute turnValue exceeds 0.25. At 80 and above it is a crash. For example, speed 70 with
	/// the throttle held and turnValue 0.4 causes a crash.
	/// </summary>
	private void OnCollisionEnter(Collision incomingCollision)
	{
		string tag = incomingCollision.collider.tag;
		
		if (tag.Contains("TrafficCar"))
		{
			GameInterface.instance.whiteScreen.Show(0.5f, 0.1f);
			TrafficCar tc = incomingCollision.gameObject.GetComponent<TrafficCar>();
			if (tc == null)
				return;
			// Hitting a car other than the one being trailed after a soft collision ends the
			// trailing.
			if (tc != removedCar)
				removingTrafficCarAfterCrash = false;
			if (tc.backward)
			{
				CarCrash(tc);
				smoke.SetActive(true);
			}
			else if (currentSpeed < (60f))
			{
				CarCollision(tc);
				if (Global.isStoryMode)
					StageController.Current.OnCrash(true);
			}
			else if (currentSpeed < 80f)
			{
				if (isThrottleOn != true || (autoAcceleration && isBrakesOn))
				{
					CarCollision(tc);
					if (Global.isStoryMode)
						StageController.Current.OnCrash(true);
				}
				else if (turnValue < -0.25f || turnValue > 0.25f)
				{
					CarCrash(tc);
					smoke.SetActive(true);
				}
				else
				{
					CarCollision(tc);
					if (Global.isStoryMode)
						StageController.Current.OnCrash(true);
				}
			}
			else
			{
				CarCrash(tc);
				if (smoke != null)
				{
					smoke.SetActive(true);
				}
			}
		}
	}

    /// <summary>
    /// Latches the sharp turn so its sound plays once per turn. SetSharpTurn clears the latch.
    /// </summary>
    private void SharpTurn()
    {
        sharpTurn = true;
		SoundManager.instance.PlaySharpTurnSound();
    }

	/// <summary>
	/// Against a barrier, only values that steer away from it are accepted, and other values leave
	/// turnValue as it was. On the left barrier, -0.5 is ignored and 0.3 is applied.
	/// </summary>
	private void SetTurnValue(float value)
	{
		if(barierCollision == BarierCollision.left)
		{
			if(value > 0)
			{
				turnValue = value;
			}
		}
		else if(barierCollision == BarierCollision.right)
		{
			if(value < 0)
			{
				turnValue = value;
			}
		}
		else
		{
			turnValue = value;
		}
	}


	private void KeyboardSteering()
	{
		if(Input.GetKeyDown(KeyCode.V))
		{
			// Flipping isTrigger makes the car's collider pass through traffic without collision
			// events.
			carCollider.isTrigger = !carCollider.isTrigger;
		}

		SetTurnValue ( Input.GetAxis ("Horizontal"));

		if(Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.RightControl))
		{
			isThrottleOn = false;
		}
		
		if(Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.RightControl))
		{
			isThrottleOn = true;
		}
		
		if(Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.Space))
		{
			isBrakesOn = true;
		}
		
		if(Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.Space))
		{
			isBrakesOn = false;
		}
	}

	/// <summary>
	/// Steering is the offset from the anchor set when the mode is toggled on. With the default
	/// sensitivity, 250 px right gives 0.5, and 500 px or more saturates at 1.
	/// </summary>
	private void MouseSteering()
	{
		if(Input.GetKeyDown(KeyCode.M))
		{
			mouseToggle = !mouseToggle;
			if(mouseToggle)
			{
				_LastMousePos = Input.mousePosition.x;
			}
		}

		if(mouseToggle)
		{
			float newRot = Input.mousePosition.x - _LastMousePos;
			
			newRot = Mathf.Clamp(newRot * _MouseSensitivity, -1, 1);
			
			SetTurnValue (newRot);
		}
	}

	/// <summary>
	/// The thresholds are asymmetric. Above 0.2 means throttle and below -0.02 means brake, and
	/// anything between leaves both off.
	/// </summary>
	private void SteereingWheel()
	{
		if(Input.GetAxis("Vertical") > 0.2)
			isThrottleOn = true;
		else 
			isThrottleOn = false;
		
		if(Input.GetAxis("Vertical") < -0.02)
			isBrakesOn = true;
		else
			isBrakesOn = false;
	}

	int blinkCount = 0;
	
	void Update ()
	{
		if(GameController.instance.gameOver)
		{
			return;
		}
		else if(GameController.instance.carResetting || GameController.instance.isPaused)
		{
			return;
		}

		// Tilt input follows the same barrier rule as SetTurnValue, applied inline to the gyro
		// value.
		if (tiltSteering)
		{ //tilt
			if(barierCollision == BarierCollision.left)
			{
				_tempTurnValue = gyro.currentInput;
				if(_tempTurnValue > 0)
				{
					turnValue = _tempTurnValue;
				}
			}
			else if(barierCollision == BarierCollision.right)
			{
				_tempTurnValue = gyro.currentInput;
				if(_tempTurnValue < 0)
				{
					turnValue = _tempTurnValue;
				}
			}
			else
			{
				turnValue = gyro.currentInput;
			}
		} 
		else if(turnToZero)
		{
			// Returns turnValue to zero at 3 per second, so 0.6 takes 0.2 s. Overshoot is clamped
			// to exactly 0.
			bool dir = turnValue > 0;
			if(dir)
			{
				turnValue -= Time.deltaTime * 3f;
				if(turnValue <= 0f)
				{
					turnValue = 0f;
					turnToZero = false;
				}
			}
			else
			{
				turnValue += Time.deltaTime * 3f;
				if(turnValue >= 0f)
				{
					turnValue = 0f;
					turnToZero = false;
				}
			}
		}

		// Braking starts on brake input or any barrier contact, and stops only when both are gone.
		if(!braking && (isBrakesOn || barierCollision != BarierCollision.none))
		{
			StartBraking();
		}
		else if (braking && !isBrakesOn && barierCollision == BarierCollision.none)
		{
			StopBraking();
		}
		
		// Acceleration needs no braking, no barrier contact, and either the throttle or
		// auto-acceleration outside the tutorial. With auto-acceleration it stops only when the
		// brake is pressed.
		if(!braking && !accelerating && (isThrottleOn || (autoAcceleration && !TutorialController.tutorialOn)) && barierCollision == BarierCollision.none)
		{
			StartAcceleration ();
		}
		else if (accelerating && ((!autoAcceleration && !isThrottleOn)  || (autoAcceleration && isBrakesOn)))
		{
			StopAcceleration();
		}
		else if(braking)
		{
			StopAcceleration ();
		}

		// After a soft collision, movement is skipped, but the input and brake state above keep
		// updating.
		if (isMoving == false)
			return;

		// Police mode swaps the red and blue signals every 0.25 s and casts the horn ray every
		// frame.
		if (hornLoop)
		{
			if(policeSignalsTime <= 0)
			{
				TogglePoliceSignals();
				policeSignalsTime += 0.25f;
			}
			else
				policeSignalsTime -= Time.deltaTime;

			Horn();
		}

		// When the window has expired, the best combo is saved and the counter reset. The window
		// runs down in CheckCloseOverTake.

		if(overTakingTime < 0)
		{
			if(overTakedCurrent > maxCombo)
			{
				maxCombo = overTakedCurrent;
			}

			overTakedCurrent = 0;
			
			GameInterface.instance.SetComboCount(overTakedCurrent);
		}

		CheckCloseOverTake ();

        if (braking)
		{
			breakTime += Time.deltaTime;
			if(breakTime > brakeController.timeToMax)
				breakTime = brakeController.timeToMax;

			currentSpeed = GetCurrentSpeed();

			// Falling below the gear's range drops one gear per frame. In first gear, speed is
			// floored at its minVel.
			if(currentSpeed < gears[gearIndex].minVel) {
				if(gearIndex > 0)
					GearIndex--;
				else
					currentSpeed = gears[gearIndex].minVel;
			}
            _AccelerationValue -= Time.deltaTime * _AccelerationSpeed;
		}
		else if (accelerating)
		{
			if(gearTime > 0)
			{
				gearTime -= Time.deltaTime;

				// When the shift timer ends, the car moves up if still at maxVel and restarts the
				// new curve at 0. Speed continues smoothly only if the next gear's minVel matches
				// this gear's maxVel.
				if(gearTime <= 0)
				{
					if(currentSpeed >= gears[gearIndex].maxVel)
					{
						GearIndex++;
                        currentAccelerationTime = 0;
					}
				}

			}
			else
			{
				currentSpeed = GetCurrentSpeed();

				if(currentSpeed >= gears[gearIndex].maxVel) 
				{
					// Speed is clamped to the gear's top. A shift timer starts only below the last
					// gear, so in top gear speed simply stays at maxVel.
					currentSpeed = gears[gearIndex].maxVel;

					if(gearIndex < gears.Length - 1)
					{
						gearTime = changeGearTime;
					}


				}
			}

			if(currentSpeed > maxSpeedInGame)
			{
				maxSpeedInGame = currentSpeed;
			}

            _AccelerationValue += Time.deltaTime * _AccelerationSpeed;
		}
		else 
		{
			currentSpeed = GetCurrentSpeed ();
			
			if(currentSpeed < gears[gearIndex].minVel) {
				if(gearIndex > 0)
					GearIndex--;
				else
					currentSpeed = gears[gearIndex].minVel;
			}

            // Coasting moves the signal toward zero by one step each frame. It may then flicker
            // around zero, which the clamp and the minAcceleration dead zone absorb.
            float sign = _AccelerationValue > 0 ? -1 : 1;
            _AccelerationValue += sign * Time.deltaTime * _AccelerationSpeed;
		}

        _AccelerationValue = Mathf.Clamp(_AccelerationValue, -1, 1);

        GameController.instance.carCamera.Accelerate(Mathf.Abs(_AccelerationValue) < minAcceleration ? 0 : _AccelerationValue);
        SetAccelerationAnim();
        ResetSpeedAndPosAfterCrash();
		SetSharpTurn ();


		// The car moves along its local z, which points along world +x at yaw 90, by the speed
		// converted through Global.GetUnitySpeed and scaled by frame time.
		gameObject.transform.Translate (new Vector3 (0f, 
		                                          0, 
                                                  Global.GetUnitySpeed(currentSpeed) * Time.deltaTime));

        // Yaw is not updated while a restart is pending, so the car keeps its pose after the
        // collision.
        if (!IsInvoking("RestartCar"))
        {
            gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.x,
                                                             turnValue * turnSpeed + (backward ? 270 : 90),
                                                             gameObject.transform.rotation.z);
        }

		// Barrier handling runs after the translation so it clamps the position of this frame.
		BarrierCrash ();
		RotateWheels ();
		UpdateRPM ();
		RotateCar ();
		RotateHands ();

		tachometerSpeed.moveTachometer(currentSpeed);
		tachometeMotorRotation.moveTachometer (currentRPM);
	}

	void SetAccelerationAnim()
	{
		if(_Animator != null)
        {
            bool animCond = Mathf.Abs(_AccelerationValue) > minAcceleration;
        }
	}

	/// <summary>
	/// State for trailing a traffic car after a soft collision. dist is the traffic car's x minus
	/// the player's x at the moment of contact.
	/// </summary>
	bool removingTrafficCarAfterCrash = false;
	float dist = 0;
	TrafficCar removedCar = null;
	
	/// <summary>
	/// Keeps the player at the recorded offset and speed behind the struck car. For an offset of 5,
	/// the car at x 130 puts the player at 125. Trailing ends once the car is destroyed.
	/// </summary>
	void ResetSpeedAndPosAfterCrash()
	{
		if (removingTrafficCarAfterCrash)
		{
			if(removedCar != null)
			{
				currentSpeed = removedCar.currentSpeed;
				transform.position = new Vector3(removedCar.transform.position.x - dist, transform.position.y, transform.position.z);
			}
			else
			{
				removingTrafficCarAfterCrash = false;
			}
		}
	}

	/// <summary>
	/// Hysteresis above speed 100: a sharp turn fires when the absolute turnValue exceeds 0.8 and
	/// re-arms only after it falls to 0.2. At 100 or below it is always re-armed.
	/// </summary>
	void SetSharpTurn()
	{
		if(currentSpeed > 100)
		{
			if (!sharpTurn)
			{
				if (Mathf.Abs(turnValue) > 0.8f)
				{
					SharpTurn();
				}
			}
			else if (Mathf.Abs(turnValue) <= 0.2f)
			{
				sharpTurn = false;
			}
		}
		else
		{
			sharpTurn = false;
		}
	}

	void RotateWheels()
	{
		for (int i = 0; i < wheelObjs.Length; i++)
		{
			if (wheelObjs[i] == null)
				continue;

			float minAngle = 5f;
			// turnValue from -0.5 to 0.5 maps to a steer angle from -5 to 5 degrees, and
			// InverseLerp clamps values outside that range. A turnValue of 0.25 gives 2.5 degrees.
			// The parent carries the steer angle and the wheel spins on its own x axis.
			float curAngle = Mathf.Lerp(-minAngle, minAngle, Mathf.InverseLerp(-.5f, .5f, turnValue));
			wheelObjs[i].parent.localEulerAngles = new Vector3(0f, curAngle, 0f);
			wheelObjs[i].Rotate(wheelSpeed * Time.deltaTime, 0, 0);
		}
		
		for (int i = 0; i < backWheels.Length; i++)
		{
			backWheels[i].Rotate(wheelSpeed * Time.deltaTime, 0, 0);
		}
	}

	/// <summary>
	/// Red starts on. TogglePoliceSignals flips both lights, so they alternate only if blue is off
	/// at this point.
	/// </summary>
	public void ShowPoliceSignals()
	{
		hornLoop = true;
		singalRed.SetActive (true);
		policeSignalsTime = 0.25f;
	}

	public void HidePoliceSignals()
	{
		hornLoop = false;
		singalRed.SetActive (false);
		signalBlue.SetActive (false);
	}

	void TogglePoliceSignals()
	{
		singalRed.SetActive(!singalRed.activeSelf);
		signalBlue.SetActive(!signalBlue.activeSelf);
	}


	void RotateHands()
	{
		bool move = Mathf.Abs(turnValue) > _MinTurn;
		if(_Animator!=null && Global.isFPP && move)
		{
			_Animator.SetBool ("isTurning", true);
			_Animator.SetFloat ("Turn", turnValue * _RotationMod);
		}
	}

	/// <summary>
	/// Rolls the body opposite to the steering. With maxRotLR 4, a turnValue of 0.5 gives -2
	/// degrees. Lerp clamps at full steering, and only z is replaced.
	/// </summary>
	void RotateCar()
	{
		float targetRotation = 0f;
		Vector3 targetRotationFB = carBody.transform.localEulerAngles;
		
		if (turnValue > 0)
		{
			targetRotation = Mathf.Lerp (0, -maxRotLR, turnValue);
		} 
		else 
		{
			targetRotation = Mathf.Lerp (0, maxRotLR, -turnValue);
		}

		targetRotationFB.z = targetRotation;

		carBody.transform.localEulerAngles = targetRotationFB;
	}

	/// <summary>
	/// Runs 3 seconds after a soft collision. The car is placed behind the camera by cameraDelta.x
	/// at y 0 and z 0, drops back to first gear at its minimum speed, clears barrier and trailing
	/// state, and starts blinking.
	/// </summary>
	void RestartCar()
	{
		gameObject.transform.position = new Vector3 ( GameController.instance.carCamera.transform.position.x - GameController.instance.carCamera.cameraDelta.x, 0f, 0f);
		currentSpeed = gears [0].minVel;
		gearIndex = 0;
		currentAccelerationTime = 0;
		blinkCount = 0;
		StartBlinking ();
		
		GameController.instance.carCamera.StopAnimation ();
		GameController.instance.carCamera.StartCamera ();

		removingTrafficCarAfterCrash = false;
		isMoving = true;
		GameController.instance.playerObj.carCollider.enabled = true;
		GameController.instance.carResetting = false;
		EngineSoundController.instance.StartEngine(1000f);
		SoundManager.instance.PlayHornSound();
        BayController.s_InBay = false;
        barierCollision = BarierCollision.none;
	}

	void StartCar()
	{
		gameObject.SetActive (true);
	}

	/// <summary>
	/// Calls 1 to 7 toggle the body and front lights every 0.2 s with the collider as a trigger, so
	/// traffic passes through. The 8th call restores the collider, the body and the lighting. Every
	/// call hides smoke and sparks.
	/// </summary>
	void Blink()
	{
		show = !show;
		blinkCount++;
		if (blinkCount < 8)
		{
			
			carBody.SetActive(show);
			lightsFront.SetActive(show);
			carCollider.isTrigger = true;
			Invoke("Blink", .2f);
		}
		else
		{
			carCollider.isTrigger = false;
			carBody.SetActive(true);
			lightsBack.SetActive(false);
			if (stopLights != null)
				stopLights.SetActive (false);          
			lightsFront.SetActive(Global.sceneType == Global.SceneType.night_city || TSVManager.instance.GetTimeOfDay(StageController.s_currentStageID) == 2);
		}

		if (smoke != null)
			smoke.SetActive(false);

		if (leftSparcles != null)
			leftSparcles.SetActive (false);

		if (rightSparcles != null)
			rightSparcles.SetActive (false);
	}


	/// <summary>
	/// Re-shows the horn button hidden by CarCrash and starts a blink sequence from a visible
	/// state.
	/// </summary>
	public void StartBlinking()
	{
		GameController.instance.carCamera.enabled = true;

		show = true;
		blinkCount = 0;
		GameInterface.instance.hornButton.gameObject.SetActive (true);
		Blink(); 
	}

	public void ChangeDecal(int decalIndex, int decalColorIndex)
	{
		// Reading .material gives this renderer its own material instance, so the decal changes
		// only the first body renderer.
		bodyRenderers[0].material.SetTexture("_DecalTex",  CarsData.instance.cars[carID].decals[decalIndex].DecalTexture);
		bodyRenderers[0].material.SetColor("_DecalColor", CarsData.instance.decalsColors[decalColorIndex]);
	}

	public float CurrentRPM {
		get {
			return currentRPM;
		}
	}
	
	public float MaxRPM {
		get {
			// Uses the second-to-last gear's maxRPM, so at least two gears are required.
			return gears[gears.Length - 2].maxRPM;
		}
	}
	
	public float MaxSpeed {
		get {
			return gears[gears.Length - 1].maxVel;
		}
	}
	
	public float SpeedRatio {
		get {
			// For example, 150 out of a 300 top speed gives 0.5.
			return currentSpeed / MaxSpeed;
		}
	}

	/// <summary>
	/// Opens the pause UI when the application is suspended. Resuming is not handled here.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			GameInterface.instance.Pause();
		}
	}

    [Serializable]
    public class Gear
    {
        public float acceleration;
        public float minVel;
        public float maxVel;
        public float timeToMax;
        public AnimationCurve curve;
        public float minRPM = 1000;
        public float maxRPM = 5000;

        public Gear Duplicate()
        {
            // The copy shares the same AnimationCurve object, because AnimationCurve is a
            // reference type.
            return new Gear { acceleration = acceleration, minVel = minVel, maxVel = maxVel, timeToMax = timeToMax, curve = curve, minRPM = minRPM, maxRPM = maxRPM };
        }
    }

    /// <summary>
    /// Here minVel and maxVel are deceleration rates per second, not speed limits. timeToMax is the
    /// time, in seconds, to reach maxVel.
    /// </summary>
    [Serializable]
    public class BreakController
    {
        public float timeToMax;
        public float minVel;
        public float maxVel;
        public AnimationCurve curve;

        public BreakController Duplicate()
        {
            return new BreakController { minVel = minVel, maxVel = maxVel, timeToMax = timeToMax, curve = curve };
        }
    }

	public int GearIndex
	{
		get{return gearIndex;}
		private set{
			if (gearIndex == value)
				return;
			gearIndex = value;
		}
	}

	/// <summary>
	/// Which outer barrier, if any, the car is currently pressed against. It gates steering,
	/// braking and acceleration.
	/// </summary>
	public enum BarierCollision
	{
		none,
		left,
		right
	}

	public void PlayAnimation(bool isPlaying)
	{
		// Freezes or resumes the animator. _Animator must be assigned.
		_Animator.speed = isPlaying ? 1f : 0f; 
	}

}
