/*
 * Each instance stands for one stage on the stage map; static fields hold the single registered
 * missions, distance and menu controllers and the currently selected stage. Selecting a stage
 * loads its time, mode and missions from TSVManager and opens the stage menu. During a run,
 * OnStartGame sets up distances and gate bonuses. OnDistanceTravelled then spawns time gates and
 * the finish gate 500 units ahead, from a pool, and credits time as each gate is passed. The
 * expected order is SelectStage (or CreateNextStageFromCurrent), then OnStartGame, then
 * OnDistanceTravelled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageController : MonoBehaviour
{
    /// <summary>
    /// This is set by UpdateStageFromTSV and read by StageMenu to look up stage data.
    /// </summary>
    public static int s_currentStageID = 0;

    [SerializeField]
    int _StageID;
    
    [SerializeField]
    TextMesh _StageText;
    [SerializeField]
    TextMesh _StageTextShadow;

    [SerializeField]
    StarsController _StarsController;

    public static StageMissions s_MissionsController;
    public static StageDistance s_DistanceController;
    public static StageMenu     s_StageMenu;
    public static StageController _CurentStageController;

    StageMission _OvertakeMission;
    StageMission _OneWheelMission;
    StageMission _WrongWayMission;

    float _FinishDistance;
    float[] _TimeGateBonuses;
    float[] _TimeGatesDistances;

    float _StageTime;

    bool finishGateSpawned;
    int timeGateIndex = 1;
    int timeGateToSpawnIndex = 1;

    private void Awake()
    {
        // A star count of -1 means the stage is locked. The first stage is set to 0 stars so it is
        // always playable; SelectStage enables Play when Stars is above -1.
        if(_StarsController && _StageID==0 && _StarsController.GetStars(_StageID) == -1)
        {
            _StarsController.SetStars(0, 0);
        }
    }

    void OnEnable()
    {
        if (_StageText)
        {
            // Stage numbers always show two digits: id 0 shows "01", and id 9 shows "10".
            if (_StageID < 9)
                _StageText.text = "0" + (_StageID + 1).ToString("N0");
            else
                _StageText.text = (_StageID + 1).ToString("N0");

            _StarsController.ShowStars(_StageID, _StarsController.GetStars(_StageID));
        }
    }

    public int StageID { get { return _StageID; } }

    public void OnStartGame()
    {
        // _StageTime is computed in UpdateStageFromTSV, so that must have run for this stage
        // before the game starts.
        GameController.instance.gameTime = _StageTime;

        // The finish distance is the stage's base distance plus an offset specific to the player's
        // car.
        _FinishDistance = TSVManager.instance.StageFinishDistance(_StageID) + TSVManager.instance.GetFinishOffset(PlayerCarControl.carID, _StageID);
        
        // The gate indices are reset to 0 for each run, whatever their field initial values.
        timeGateIndex = 0;
        timeGateToSpawnIndex = 0;
        finishGateSpawned = false;

        _TimeGatesDistances = TSVManager.instance.TimeGatesDistances(_StageID);
        _TimeGateBonuses = TSVManager.instance.TimeGateBonus(_StageID);

        GameInterface.instance.timeText.gameObject.SetActive(true);

        s_MissionsController.SetMissions();
        s_MissionsController.Show();

        s_DistanceController.SetMidPoints(_FinishDistance, _TimeGatesDistances);
        s_DistanceController.Show();
    }

    public void OnOverTake()
    {
        s_MissionsController.SetProgress(StageMission.MissionType.OVERTAKE, GameController.instance.playerObj.overTaked);
    }

    public void OnCrash(bool isGoingSlow = true)
    {
        if (!Global.isStoryMode)
            return;

        // Crashes cost time only in story mode: 2.5 seconds by default and 5 when isGoingSlow is
        // false.
        GameController.instance.gameTime -= isGoingSlow ? 2.5f: 5f;
    }

    public void OnDistanceTravelled(float distance)
    {  
        if (!finishGateSpawned)
        {
            // The finish gate is spawned once the player is within 500 units of it. Finishing is
            // checked only on later calls, after the gate exists.
            if (distance + 500f >= _FinishDistance)
            {
                SpawnGate(_FinishDistance, GameController.instance.TimeGate, true);
                finishGateSpawned = true;
            }
        }
        else
        {
            if (distance >= _FinishDistance)
            {
                GameController.instance.FinishGame();
            }
        }

        // Two cursors walk the gate distances: timeGateToSpawnIndex runs 500 units ahead to spawn
        // gates, and timeGateIndex marks gates as passed. Each advances at most once per call. For
        // example, with gates at 1000 and 2000, the first gate spawns once distance passes 500 and
        // is credited at 1000.
        if (timeGateToSpawnIndex < _TimeGatesDistances.Length && distance + 500f > _TimeGatesDistances[timeGateToSpawnIndex])
        {
            SpawnGate(_TimeGatesDistances[timeGateToSpawnIndex], GameController.instance.TimeGate, false);
            timeGateToSpawnIndex++;
        }

        if (timeGateIndex < _TimeGatesDistances.Length && distance >= _TimeGatesDistances[timeGateIndex])
        {
            // A passed gate returns the oldest in-use gate to the free pool, which relies on gates
            // being queued in the order they are reached.
            GameController.instance.timeGatesPool.Enqueue(GameController.instance.timeGatesPoolInUse.Dequeue());
            GameController.instance.gameTime += _TimeGateBonuses[timeGateIndex];
            GameInterface.instance.ShowFloatingTextTimer(((int)_TimeGateBonuses[timeGateIndex]).ToString());
            timeGateIndex++;
        }

        // The distance bar gets the run's progress as a fraction of the finish distance.
        s_DistanceController.SetProgress(distance / _FinishDistance);
        s_MissionsController.SetProgress(StageMission.MissionType.WRONG_WAY, GameController.instance.wrongWayDistance);
    }

    public static void RegisterDistanceController(StageDistance controller)
    {
        StageController.s_DistanceController = controller;
    }

    public static void RegisterMissionsController(StageMissions controller)
    {
        StageController.s_MissionsController = controller;
    }

    public static void RegisterMStageMenuController(StageMenu controller)
    {
        StageController.s_StageMenu = controller;
    }

    public void UpdateStageFromTSV()
    {
        s_currentStageID = _StageID;

        Global.playModeType = TSVManager.instance.StagePlayMode(_StageID);
        Global.sceneType = TSVManager.instance.StageSceneType(_StageID);

        // The stage time is the base time multiplied by a car-specific modifier, chosen by the
        // car's extraTime level minus one.
        _StageTime = TSVManager.instance.StageInitTime(_StageID) * TSVManager.instance.GetExtraTimeMod(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].extraTime - 1);

        _OvertakeMission = TSVManager.instance.MissionOvertake(s_currentStageID);
        _WrongWayMission = TSVManager.instance.MissionWrongWay(s_currentStageID);
    }

    public void OpenStage()
    {
        UpdateStageFromTSV();
        s_StageMenu.Show();
        s_StageMenu.SetInfo(_StageTime);
    }

    public void PinSelected(bool selected = true)
    {
        _StarsController.PinSelected(selected);

        if (selected)
            iTween.ScaleTo(gameObject, new Vector3(1.2f, 1.2f, 1f), 0.2f);
        else
            iTween.ScaleTo(gameObject, new Vector3(0.85f, 0.85f, 0.85f), 0.2f);
    }

    public void SelectStage()
    {
        if (Stars > -1)
        { s_StageMenu.playButton.SetActive(true); }
        else
        { s_StageMenu.playButton.SetActive(false); }
 
        if (_CurentStageController)
            _CurentStageController.PinSelected(false);
 
        _CurentStageController = this;
 
        OpenStage();
    }

    /// <summary>
    /// This builds a bare component on a new GameObject for the next stage id and makes it Current.
    /// Only its id and the data from UpdateStageFromTSV are filled; its serialized text and stars
    /// references stay unset.
    /// </summary>
    public static StageController CreateNextStageFromCurrent()
    {
        GameObject go = new GameObject("tempStageController");
        StageController controller = go.AddComponent<StageController>();

        controller._StageID = _CurentStageController.StageID + 1;

        _CurentStageController = controller;

        controller.UpdateStageFromTSV();

        return controller;
    }

    public static StageController Current { get { return _CurentStageController; } }

    public StageMissions Missions { get { return s_MissionsController; } }

    public int Stars { get { return _StarsController.GetStars(_StageID); } }
    public StageMission Overtake { get { return _OvertakeMission; } }
    public StageMission OneWheel { get { return _OneWheelMission; } }
    public StageMission WrongWay { get { return _WrongWayMission; } }

    /// <summary>
    /// This returns only missions whose condition is above zero, in overtake then wrong-way order.
    /// </summary>
    public StageMission[] AvailableMissions
    {
        get
        {

            List<StageMission> missions = new List<StageMission>();

            if (_OvertakeMission.IsAvailable)
                missions.Add(_OvertakeMission);
            if (_WrongWayMission.IsAvailable)
                missions.Add(_WrongWayMission);

            return missions.ToArray();
        }
    }

    public void SetStageID(int id)
    {
        _StageID = id;
    }

    void SpawnGate(float distance, GameObject gatePrefab, bool finish)
    {
        // Gates are placed along world x at the player's start position plus the distance scaled
        // by Global.meter.
        Vector3 initPos = new Vector3(GameController.instance.StartPlayerCarPosition, 0, 0);
        Vector3 spawnPos = initPos + Vector3.right * distance * Global.meter;

        GameObject spawned;

        // A pooled gate is reused when one is free; otherwise a new one is instantiated. Either
        // way it goes to the back of the in-use queue.
        if (GameController.instance.timeGatesPool.Count == 0)
        {
            spawned = Instantiate(gatePrefab, spawnPos, Quaternion.identity);
            GameController.instance.timeGatesPoolInUse.Enqueue(spawned);
        }
        else
        {
            spawned = GameController.instance.timeGatesPool.Dequeue();
            spawned.transform.position = spawnPos;
            GameController.instance.timeGatesPoolInUse.Enqueue(spawned);
        }

        // The finish gate is turned 180 degrees about y, so it faces the other way from the time
        // gates.
        if (finish)
            spawned.transform.eulerAngles = new Vector3(0, 180, 0);
        else
            spawned.transform.eulerAngles = new Vector3(0, 0, 0);
    }
}
