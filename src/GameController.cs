/*
 * Runs one race scene. Start loads the chosen player car prefab from Resources, copies its
 * handling values from the car data and tuning tables, sets up the camera and parents a weather
 * effect to the car. Update then plays a launch sequence shaped by startCurve. When it ends,
 * Update either opens the tutorial or calls SetStartPosition and StartGame, which begins a
 * self-rescheduling GenerateTrafficCars loop. From then on, each frame adds score for speed, for
 * staying above 100 and for wrong-way driving, counts down gameTime in timed modes and calls
 * FinishGame when time runs out. Other scripts reach the controller through the static instance
 * set in Awake, and CarDestroyed lowers carCount so new spawns can stay under trafficCarLimit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// A lane band across z, bounded by two transforms. GetPlayerTrack counts a z as inside when z
    /// &lt;= left and z &gt;= right, so leftLine must sit at the greater z. A backward track sends
    /// its traffic toward -x, and spawn checks cast their rays along Vector3.left for it.
    /// </summary>
    [System.Serializable]
    public class Track
    {
        public bool backward;

        public Transform leftLine;
        public Transform rightLine;

        public float GetLeft()
        {
            return leftLine.position.z;
        }
        public float GetRight()
        {
            return rightLine.position.z;
        }
        /// <summary>
        /// Midpoint in z of the two bounds; for example, left 4 and right 0 give 2. Spawned cars
        /// are placed here.
        /// </summary>
        public float GetCenter()
        {
            return ((leftLine.position.z + rightLine.position.z) / 2);
        }
    }

    public class SpawiningCar
    {
        public int spawnModNum;
        public float spawnChanceMod;
    }

    /// <summary>
    /// Seconds left. Only story, time_challenge and daily_race modes count it down, and StageWon
    /// stays true while it is above zero.
    /// </summary>
    [System.NonSerialized]
    public float gameTime = 90;

    public GameObject weatherPrefab;

    public static GameController instance;

    public Queue<GameObject> timeGatesPool = new Queue<GameObject> ();
    public Queue<GameObject> timeGatesPoolInUse = new Queue<GameObject> ();

    /// <summary>
    /// A spawned car's trackIndex is its index in this array. In two_line and free_mode, Start
    /// marks entries 0 and 1 as backward.
    /// </summary>
    public Track[] tracks;

    /// <summary>
    /// Outside two_line, Update overwrites this every moving frame from the player's speed band, so
    /// the inspector value only holds in two_line.
    /// </summary>
    public int trafficCarLimit;

    public CarCamera carCamera;

    public PlayerCarControl playerObj;

    public GameObject[] trafficCars;
    public GameObject policeCar;
    /// <summary>
    /// Lane of the last spawned car, -1 before the first spawn. GenerateTrafficCars avoids reusing
    /// it.
    /// </summary>
    int lastTrackIndex = -1;

    /// <summary>
    /// Update does nothing at all while this is false.
    /// </summary>
    public bool gameReady = true;

    [System.NonSerialized]
    public bool changeTrack;
    [System.NonSerialized]
    public bool gameOver;
    [System.NonSerialized]
    public bool starting = true;
    [System.NonSerialized]
    public bool carResetting;
    [System.NonSerialized]
    public float distanceTravelled;

    [System.NonSerialized]
    public float prevDistanceTravelled;


    /// <summary>
    /// Length of the current streak above 100. It resets to zero when speed drops, while
    /// over100Time keeps the total across streaks.
    /// </summary>
    [System.NonSerialized]
    public float over100TimeCurr;
    [System.NonSerialized]
    public float over100Time;
    /// <summary>
    /// Current wrong-way streak, reset when it ends. oppositeDirectionTime keeps the total.
    /// </summary>
    [System.NonSerialized]
    public float oppositeDirectionTimeCurr;
    [System.NonSerialized]
    public float oppositeDirectionTime;
    [System.NonSerialized]
    public float wrongWayDistance;

    public bool isPaused;
    
    [System.NonSerialized]
    public float score;

    [System.NonSerialized]
    public int crashes;

    /// <summary>
    /// Set on the first frame above 100. Speeding score therefore starts on the following frame.
    /// </summary>
    bool over100;

    bool oppositeDirection;

    /// <summary>
    /// Only two_line and free_mode turn this on, so wrong-way scoring is off in every other mode.
    /// </summary>
    bool oppositeDirectionAvailable;

    /// <summary>
    /// A player z greater than this counts as the opposite side. This class never assigns it, so it
    /// keeps its default of 0.
    /// </summary>
    float oppositeDirectionZ;
    int carCount;

    public static float timeToCar = 3.5f;



    /// <summary>
    /// Defaults used in daily_race, where GetValuesFromTSV returns before replacing them.
    /// </summary>
    int SpeedScoreX = 30;
    int SpeedScoreY = 100;
    int SpeedScoreZ = 3;

    int SpeedingX = 10;
    int SpeedingE = 2;


    int WrongWayR = 2;
    int WrongWayT = 30;

    /// <summary>
    /// The player's x at the moment distance counting last started. Update measures travelled
    /// metres from it.
    /// </summary>
    float startPlayerCarPosition;

    public float StartPlayerCarPosition
    {
        get { return startPlayerCarPosition; }
    }

    public bool GameStarted;

    float[] CarsToSpawn;

    bool _BlockTurning = false;

    public bool blockTurning
    {
        get
        {
            return _BlockTurning;
        }
        set
        {
            _BlockTurning = value;
        }
    }

    public bool StageWon
    {
        get
        {
            return gameTime > 0;
        }
    }

    void OnDestroy()
    {
        if(SoundManager.instance!=null)
            SoundManager.instance.StopGamePlayMusic();
    }

    /// <summary>
    /// Awake runs before any Start, so other scripts can read instance from their own Start.
    /// </summary>
    void Awake()
    {
        Global.noAds = true;
        instance = this;
    }
    /// <summary>
    /// Banks the distance so far into prevDistanceTravelled before rebasing x, so the count carries
    /// on after a restart. For example, with 500 m already travelled and 100 m driven after the
    /// call, the total becomes 600.
    /// </summary>
    public void SetStartPosition()
    {
        prevDistanceTravelled = distanceTravelled;

        startPlayerCarPosition = playerObj.transform.position.x;
    }
    /// <summary>
    /// Story mode's stage hook fires only on the first start, because GameStarted is still false
    /// then. Each call starts its own GenerateTrafficCars chain, since that method reschedules
    /// itself.
    /// </summary>
    public void StartGame()
    {
        Logger.Instance.StartRace();

        if (Global.isStoryMode && !instance.GameStarted)
        {
            StageController.Current.OnStartGame();
        }

        GenerateTrafficCars();
        GameStarted = true;

        gameReady = true;

        CurveWorldManager.Instance.StartCurving();

        SoundManager.instance.PlayHornSound();
    }

    public GameObject startCar;

    public AnimationCurve startCurve;

    float startTime = 0;

    float startVelocity;

    public bool tutorial;

    public MeshRenderer SkyRenderer;

    [SerializeField]
    public GameObject TimeGate;

    /// <summary>
    /// The prefab path is "Player/" plus the selected car's name, or "Police" in daily_race. In
    /// both cases the car index comes from the "car" preference.
    /// </summary>
    void Start()
    {
        Global.SetLastActivity();
        SoundManager.instance.PlayGamePlayMusic();
        EngineSoundController.instance.SetVolume(PlayerPrefs.GetFloat("soundValue", 0.5f));
        int car = PlayerPrefs.GetInt("car", 0);

        string carPrefab = "Player/";

        if (Global.playModeType != Global.PlayModeType.daily_race)
        {
            carPrefab += CarsData.instance.cars[car].name;
        }
        else
        {
            carPrefab += "Police";
        }

        GameObject prefObj = Instantiate(Resources.Load<GameObject>(carPrefab));
        prefObj.transform.localScale = Vector3.one * 1.1f;

        playerObj = prefObj.GetComponent<PlayerCarControl>();

        PlayerCarControl.carID = car;

        if (Global.playModeType != Global.PlayModeType.daily_race)
        {
            CarInfo carInfo = CarInfo.Load(CarsData.instance.cars[car]);
            foreach(Renderer r in playerObj.bodyRenderers)
            {
                r.material.SetColor("_Color", CarsData.instance.cars[car].paintColors[carInfo.color]);
                r.material.SetColor("_SpecularColor", CarsData.instance.cars[car].specularColors[carInfo.color]);
            }

            // Each gear comes from Duplicate and is then retuned below, so the CarsData entries
            // themselves are not edited here. The daily_race branch assigns the data objects
            // directly instead.
            playerObj.gears = new PlayerCarControl.Gear[TSVManager.instance.GetGearsCount(car)];

            for (int i = 0; i < playerObj.gears.Length; i++)
            {
                playerObj.gears[i] = CarsData.instance.cars[car].gears[i].Duplicate();
            }


            playerObj.brakeController = CarsData.instance.cars[car].brakeController.Duplicate();

            playerObj.speedUpgrade = carInfo.speed;


            for (int i = 0; i < playerObj.gears.Length; i++)
            {
                playerObj.gears[i].timeToMax = TSVManager.instance.GetTimeToMax(car, i);
                // Gear speed limits are the table values scaled by the modifier for the car's
                // speed upgrade level.
                playerObj.gears[i].minVel = TSVManager.instance.GetVelocityMin(car, i) * TSVManager.instance.GetCarSpeedMod(car, carInfo.speed);
                playerObj.gears[i].maxVel = TSVManager.instance.GetVelocityMax(car, i) * TSVManager.instance.GetCarSpeedMod(car, carInfo.speed);
            }

            // The top gear's RPM ceiling grows with the car index; for example, car 2 gives 3200.
            playerObj.gears[playerObj.gears.Length - 1].maxRPM = 3000 + car * 100;

            playerObj.steerUpgrade = carInfo.steer;

            // This must come after steerUpgrade is set, because UpdateTurnSpeed looks the turn
            // speed up by that upgrade.
            UpdateTurnSpeed();

            playerObj.brakeUpgrade = carInfo.brake;

            playerObj.brakeController.minVel = TSVManager.instance.GetBrakeVelocityMin(car);
            playerObj.brakeController.maxVel = TSVManager.instance.GetBrakeVelocityMax(car);
            playerObj.brakeController.timeToMax = TSVManager.instance.GetBrakeTime(car);

            playerObj.rotTimeLR = CarsData.instance.cars[car].rotTimeLR;
            playerObj.rotTimeF = CarsData.instance.cars[car].rotTimeF;
            playerObj.rotTimeB = CarsData.instance.cars[car].rotTimeB;
            playerObj.maxRotLR = CarsData.instance.cars[car].maxRotLR;
            playerObj.maxCarRot = CarsData.instance.cars[car].maxCarRot;
            playerObj.maxRotFB = CarsData.instance.cars[car].maxRotFB;

            // This overwrites the rotation values just copied, choosing the TPP or FPP set for the
            // current camera mode.
            SetCarBodyRotations();

            Vector3 size = playerObj.carCollider.bounds.size;

            size.y = TSVManager.instance.ColliderWidth(car);
            size.z = TSVManager.instance.ColliderHeight(car);

            playerObj.ChangeDecal(carInfo.decal, carInfo.decalColor);

            
        }
        else
        {
            // The police car is taken to be the last entry in the car data.
            int policeCarIndex = CarsData.instance.cars.Length - 1;

            playerObj.gears = CarsData.instance.cars[policeCarIndex].gears;

            playerObj.brakeController = CarsData.instance.cars[policeCarIndex].brakeController;


            playerObj.turnSpeed = CarsData.instance.cars[policeCarIndex].turnSpeed;

            playerObj.rotTimeLR = CarsData.instance.cars[policeCarIndex].rotTimeLR;
            playerObj.rotTimeF = CarsData.instance.cars[policeCarIndex].rotTimeF;
            playerObj.rotTimeB = CarsData.instance.cars[policeCarIndex].rotTimeB;
            playerObj.maxRotLR = CarsData.instance.cars[policeCarIndex].maxRotLR;
            playerObj.maxCarRot = CarsData.instance.cars[policeCarIndex].maxCarRot;
            playerObj.maxRotFB = CarsData.instance.cars[policeCarIndex].maxRotFB;
        }


        if (carCamera == null)
            carCamera = Camera.main.transform.GetComponent<CarCamera>();



        // The camera takes its start values with the car at x 10, and startCar is placed 1.1 units
        // ahead of that. The player is then moved to x 14, facing +x.
        playerObj.transform.position = new Vector3(10, 0, 0);


        carCamera.targetTrans = playerObj.transform;
        carCamera.SetStartValues();

        // Both listed modes turn tracks 0 and 1 into oncoming lanes and enable wrong-way scoring.
        if (Global.playModeType == Global.PlayModeType.two_line || Global.playModeType == Global.PlayModeType.free_mode)
        {
            tracks[0].backward = true;
            tracks[1].backward = true;

            oppositeDirectionAvailable = true;
        }

        startCar.transform.position = new Vector3(playerObj.transform.position.x + 1.1f, playerObj.transform.position.y, playerObj.transform.position.z);


        playerObj.transform.position = new Vector3(14, 0, 0);

        playerObj.transform.eulerAngles = new Vector3(0, 90, 0);

        carCamera.StartCamera();


        // The car stays still until the launch sequence in Update ends.
        playerObj.isMoving = false;

        GameObject weatherObj = Instantiate(weatherPrefab);

        // Parenting the weather effect to the player makes it follow the car.
        weatherObj.transform.parent = playerObj.transform;
        weatherObj.transform.localPosition = new Vector3(0, 0, 0);
        weatherObj.transform.localEulerAngles = new Vector3(0, 0, 0);


        SoundManager.instance.PlayWheelSpinSound();

        GetValuesFromTSV();

    }

    /// <summary>
    /// Replaces the score tuning defaults with table values in every mode except daily_race.
    /// </summary>
    public void GetValuesFromTSV()
    {
        if (Global.playModeType == Global.PlayModeType.daily_race)
            return;

        SpeedScoreX = TSVManager.instance.SpeedScoreX;
        SpeedScoreY = TSVManager.instance.SpeedScoreY;
        SpeedScoreZ = TSVManager.instance.SpeedScoreZ;

        SpeedingX = TSVManager.instance.SpeedingX;
        SpeedingE = TSVManager.instance.SpeedingE;

        WrongWayR = TSVManager.instance.WrongWayR;
        WrongWayT = TSVManager.instance.WrongWayT;

    }

    public void UpdateTurnSpeed()
    {
        playerObj.turnSpeed = TSVManager.instance.GetTurnSpeed(PlayerCarControl.carID, playerObj.steerUpgrade);
    }

    public void CarDestroyed()
    {
        carCount--;
    }

    void ResetChangeTrack()
    {
        changeTrack = true;
    }

    public void AddScore(int points)
    {
        score += points;
    }

    void Update()
    {
        if (!gameReady || isPaused)
            return;

        if (Input.GetButtonDown("CameraSwitch"))
        {
            ChangeToTPPorFPP();
        }

        // Launch phase. Engine RPM rises from 1000 to 6000 over the first 0.4 s, is left unchanged
        // until 1.5 s, then falls by 5000 every 0.5 s; for example, at 1.75 s it is 3500.
        if (starting)
        {
            startTime += Time.deltaTime;

            if (startTime < 0.4f)
            {
                EngineSoundController.instance.SetRPM(1000 + (startTime / 0.4f) * 5000);

            }

            if (startTime > 1.5f)
            {
                EngineSoundController.instance.SetRPM(6000 - ((startTime - 1.5f) / 0.5f) * 5000);

            }

            // The curve is sampled at half of startTime, and the result times 20 is the launch
            // velocity. The launch ends on the first frame this velocity reaches zero or more, so
            // a curve that starts non-negative ends it immediately.
            float mod = startCurve.Evaluate(startTime / 2);

            startVelocity = (mod * 20);

            startCar.transform.position = new Vector3(startCar.transform.position.x + Global.GetUnitySpeed(startVelocity) * Time.deltaTime, startCar.transform.position.y, startCar.transform.position.z);

            playerObj.currentSpeed = (int)startVelocity;

            if (startVelocity >= 0)
            {
                starting = false;

                playerObj.transform.parent = null;
                playerObj.isMoving = true;

                startCar.SetActive(false);


               

                if (TutorialController.ShowTutorial())
                {
                    GameInterface.instance.tutorialController.gameObject.SetActive(true);
                    GameInterface.instance.tutorialController.StartTutorial();
                }
                else
                {
                    SetStartPosition();
                    StartGame();
                }
            }

            // No scoring, timers or distance are processed during the launch.
            return;
        }

        if (!playerObj.isMoving)
            return;

        // Speed bands pick a table row: above 200 uses row 0 and 75 or below uses row 6. For
        // example, a speed of 160 uses row 2.
        if (Global.playModeType != Global.PlayModeType.two_line)
        {
            if (playerObj.currentSpeed > 200)
                trafficCarLimit = TSVManager.instance.GetCarToSpawnCount(0);
            else if (playerObj.currentSpeed > 175)
                trafficCarLimit = TSVManager.instance.GetCarToSpawnCount(1);
            else if (playerObj.currentSpeed > 150)
                trafficCarLimit = TSVManager.instance.GetCarToSpawnCount(2);
            else if (playerObj.currentSpeed > 125)
                trafficCarLimit = TSVManager.instance.GetCarToSpawnCount(3);
            else if (playerObj.currentSpeed > 100)
                trafficCarLimit = TSVManager.instance.GetCarToSpawnCount(4);
            else if (playerObj.currentSpeed > 75)
                trafficCarLimit = TSVManager.instance.GetCarToSpawnCount(5);
            else
                trafficCarLimit = TSVManager.instance.GetCarToSpawnCount(6);
        }
        if (playerObj.currentSpeed > 60 && gameReady)
        {
            // Per-second speed score is (speed / SpeedScoreY)^SpeedScoreZ * SpeedScoreX *
            // SpeedingScore. For example, speed 200 with the defaults gives 2^3 * 30 = 240 times
            // SpeedingScore.
            float accum = Mathf.Pow(playerObj.currentSpeed / SpeedScoreY, SpeedScoreZ) * SpeedScoreX * PlayerCarControl.SpeedingScore;
            accum *= Time.deltaTime;
            score += accum;

        }

        // While the streak lasts, the bonus is (speed / SpeedingX)^SpeedingE per second. For
        // example, 120 with the defaults gives 12^2 = 144 times SpeedingScore. Dropping to 100 or
        // below ends the streak.
        if (over100)
        {
            if (!isPaused)
            {
                if (playerObj.currentSpeed > 100 && !isPaused)
                {
                    over100TimeCurr += Time.deltaTime;
                    over100Time += Time.deltaTime;

                    float accum = Mathf.Pow(playerObj.currentSpeed / SpeedingX, SpeedingE) * PlayerCarControl.SpeedingScore;
                    accum *= Time.deltaTime;
                    
                    score += accum;
                }
                else
                {
                    over100TimeCurr = 0;
                    over100 = false;
                }
            }
        }
        else
        {
            if (playerObj.currentSpeed > 100)
            {
                over100 = true;
            }
        }

        // Wrong-way scoring needs z beyond oppositeDirectionZ and speed above 60. It pays
        // speed^WrongWayR / WrongWayT per second; for example, 90 with the defaults gives 8100 /
        // 30 = 270 times WrongWayScore. It also adds distance at speed times Global.meter per
        // second.
        if (oppositeDirectionAvailable && !isPaused)
        {
            if (oppositeDirection)
            {
                if (playerObj.transform.position.z > oppositeDirectionZ && playerObj.currentSpeed > 60)
                {
                    oppositeDirectionTimeCurr += Time.deltaTime;
                    oppositeDirectionTime += Time.deltaTime;

                    wrongWayDistance += Time.deltaTime * playerObj.currentSpeed*Global.meter;

                    float accum = Mathf.Pow(playerObj.currentSpeed, WrongWayR) / WrongWayT * PlayerCarControl.WrongWayScore;
                    accum *= Time.deltaTime;

                    score += accum;
                }
                else
                {
                    oppositeDirectionTimeCurr = 0;
                    oppositeDirection = false;
                }
                    
            }
            else
            {
                
                if (playerObj.transform.position.z > oppositeDirectionZ)
                {
                    oppositeDirection = true;
                }
            }
        }




        if (Global.isStoryMode || Global.playModeType==Global.PlayModeType.time_challenge || Global.playModeType == Global.PlayModeType.daily_race)
        {
            if (!isPaused)
            {
                gameTime -= Time.deltaTime;

                if (gameTime < 0)
                {
                    if (!gameOver)
                        FinishGame();
                }
            }
        }

        // Distance is the banked part plus the x offset converted to whole metres; for example, an
        // offset of 123.6 metres is counted as 124.
        if (!gameOver && !instance.gameOver)
        {
            if (gameReady)
            {
                distanceTravelled = prevDistanceTravelled + Mathf.RoundToInt((playerObj.transform.position.x - startPlayerCarPosition) / Global.meter);

                if (Global.isStoryMode)
                {

                    StageController.Current.OnDistanceTravelled(distanceTravelled);
                }
            }
        }
        else
        {
            // After game over in modes other than time_challenge and daily_race, this runs every
            // frame. It shows the blend overlay when time ran out and a revive is allowed, and the
            // broken glass otherwise.
            if (Global.playModeType != Global.PlayModeType.time_challenge && Global.playModeType != Global.PlayModeType.daily_race)
            {
                bool _CanShowBlink = instance.gameTime <= 0;

                _CanShowBlink = _CanShowBlink && ReviveWindow.s_CanRevive;

               
                if (_CanShowBlink)
                {
                    GameInterface.instance.blend.SetActive(true);
                }

                else
                {
                    GameInterface.instance.brokenGlass.SetActive(true);

                    
                }
            }
        }
    }


    /// <summary>
    /// Setting gameOver stops distance updates in Update. The revive window is opened through
    /// Invoke rather than by a direct call.
    /// </summary>
    public void FinishGame()
    {

        gameOver = true;

        EngineSoundController.instance.StopEngine();
        SoundManager.instance.StopHornSound();
        
        instance.carCamera.speed = 0;

        GameInterface.instance.Invoke("OpenReviveWindow", 0);
    }


    /// <summary>
    /// The method reschedules itself before any check, so the loop keeps going even when this call
    /// spawns nothing. The delay is difficulty at the current distance times the spawn period for
    /// the current speed.
    /// </summary>
    void GenerateTrafficCars()
    {
        Invoke("GenerateTrafficCars", TSVManager.instance.GetDifficulty(Mathf.RoundToInt(distanceTravelled)) * TSVManager.instance.GetSpawnPeriod((int)playerObj.currentSpeed));

        if (carCount >= trafficCarLimit || playerObj.currentSpeed < TSVManager.instance.PlayerSpeedSpawn)
            return;

        int track = 0;



        // If the player has moved to a different lane since the last spawn, there is a 50% chance
        // of spawning in the player's lane. Otherwise any lane except the player's and the last
        // one is picked. If the player is still in the last spawn lane, any lane except that one
        // is picked.
        int playerTrack = GetPlayerTrack();
        if (playerTrack != lastTrackIndex)
        {
            if (playerTrack != -1 && Random.Range(0, 100) < 50)
            {
                track = playerTrack;
            }
            else
            {
                track = Random.Range(0, tracks.Length);

                while (track == playerTrack || track == lastTrackIndex)
                {
                    track = Random.Range(0, tracks.Length);
                }
            }

        }
        else
        {
            {
                track = Random.Range(0, tracks.Length);

                while (track == lastTrackIndex)
                {
                    track = Random.Range(0, tracks.Length);
                }
            }
        }
       



        // A weighted roll over the whole spawn list chooses which traffic prefab to use.
        float _rolledTotalChance = Random.Range(0f, TSVManager.instance.SpawnListTotalChance);

        int _carID = TSVManager.instance.GetCarIDToSpawn(_rolledTotalChance);

        // Spawn distance ahead in metres is speed * difficulty * the car's distance modifier,
        // never less than 150. For example, 100 * 1 * 1.2 = 120 becomes 150.
        float dist = playerObj.currentSpeed * TSVManager.instance.GetDifficulty(Mathf.RoundToInt(distanceTravelled)) * TSVManager.instance.GetSpawnDistanceMod(_carID, (int)playerObj.currentSpeed);

        dist = Mathf.Max(150, dist);

        // Lanes are tried starting from the chosen one and wrapping round; for example, with 4
        // tracks starting at 2 the order is 2, 3, 0, 1. A lane is used only if rays from its left
        // edge, centre and right edge, each 26.6 units along its traffic direction, hit nothing on
        // the player's layer. At most one car spawns per call.
        for (int i = 0; i < tracks.Length; i++)
        {
            int j = (track + i) % tracks.Length;

            Vector3 _spawnPos = new Vector3(playerObj.transform.position.x + Global.meter * dist, 1, tracks[j].GetLeft());
            Ray _checkSpawnPlace = new Ray(_spawnPos, tracks[j].backward ? Vector3.left : Vector3.right);
            RaycastHit _CheckSpawnHit;

            if (!Physics.Raycast(_checkSpawnPlace, out _CheckSpawnHit, 26.6f, 1 << playerObj.gameObject.layer))
            {
                _spawnPos = new Vector3(playerObj.transform.position.x + Global.meter * dist, 1, tracks[j].GetCenter());
                _checkSpawnPlace = new Ray(_spawnPos, tracks[j].backward ? Vector3.left : Vector3.right);

                if (!Physics.Raycast(_checkSpawnPlace, out _CheckSpawnHit, 26.6f, 1 << playerObj.gameObject.layer))
                {

                    _spawnPos = new Vector3(playerObj.transform.position.x + Global.meter * dist, 1, tracks[j].GetRight());

                    _checkSpawnPlace = new Ray(_spawnPos, tracks[j].backward ? Vector3.left : Vector3.right);

                    if (!Physics.Raycast(_checkSpawnPlace, out _CheckSpawnHit, 26.6f, 1 << playerObj.gameObject.layer))
                    {

                        GameObject trafficCar = Instantiate(trafficCars[_carID]);

                        if (tracks[j].backward)
                        {
                            trafficCar.GetComponent<TrafficCar>().backward = true;
                        }

                        if (Global.sceneType == Global.SceneType.night_city)
                        {
                            trafficCar.GetComponent<TrafficCar>().SetNightReflect();

                        }

                        trafficCar.transform.position = new Vector3(playerObj.transform.position.x + Global.meter * dist, trafficCar.transform.position.y, tracks[j].GetCenter());

                        // lastTrackIndex records the lane actually used, which may differ from the
                        // one first chosen.
                        lastTrackIndex = j;

                        trafficCar.GetComponent<TrafficCar>().trackIndex = j;

                        carCount++;
                        break;
                    }
                }
            }
        }

    }


    /// <summary>
    /// Returns the first track whose band contains the player's z, or -1 when the car sits outside
    /// every band.
    /// </summary>
    int GetPlayerTrack()
    {
        for (int i = 0; i < tracks.Length; i++)
        {
            if (playerObj.transform.position.z <= tracks[i].GetLeft())
            {
                if (playerObj.transform.position.z >= tracks[i].GetRight())
                {
                    return i;
                    
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Stores -1 in "camFPPorTPP" when currently in FPP and 1 otherwise. It then swaps the body
    /// model, reapplies the rotation limits and restarts the camera, in that order.
    /// </summary>
    public void ChangeToTPPorFPP()
    {
        if (Global.isFPP)
        {
            PlayerPrefs.SetInt("camFPPorTPP", -1);

        }
        else
        {
            PlayerPrefs.SetInt("camFPPorTPP", 1);

        }     

        PlayerPrefs.Save();

        playerObj.ChangeBody();

        SetCarBodyRotations();

        carCamera.StartCamera();
    }

    /// <summary>
    /// Copies either the FPP or the TPP rotation times and limits from the car data, while
    /// maxCarRot is the same value in both modes.
    /// </summary>
    public void SetCarBodyRotations()
    {
        // The daily race drives the last car in the data.
        int car = Global.playModeType == Global.PlayModeType.daily_race ? CarsData.instance.cars.Length - 1 : PlayerPrefs.GetInt("car", 0);

        

        if (!Global.isFPP)
        {
            playerObj.rotTimeLR = CarsData.instance.cars[car].rotTimeLR;
            playerObj.rotTimeF = CarsData.instance.cars[car].rotTimeF;
            playerObj.rotTimeB = CarsData.instance.cars[car].rotTimeB;
            playerObj.maxRotLR = CarsData.instance.cars[car].maxRotLR;
            playerObj.maxCarRot = CarsData.instance.cars[car].maxCarRot;
            playerObj.maxRotFB = CarsData.instance.cars[car].maxRotFB;
        }
        else
        {
            playerObj.rotTimeLR = CarsData.instance.cars[car].rotTimeLR_FPP;
            playerObj.rotTimeF = CarsData.instance.cars[car].rotTimeF_FPP;
            playerObj.rotTimeB = CarsData.instance.cars[car].rotTimeB_FPP;
            playerObj.maxRotLR = CarsData.instance.cars[car].maxRotLR_FPP;
            playerObj.maxCarRot = CarsData.instance.cars[car].maxCarRot;
            playerObj.maxRotFB = CarsData.instance.cars[car].maxRotFB_FPP;
        }
    }
}
