/*
 * Start turns each TSV asset into a Table over several frames, raising a readiness flag after some
 * steps; until a table is loaded, its getters fail. Every getter finds its row by the values of
 * one or two key columns, or by key in the settings table, and reads one named column, so a
 * missing row gives the getter's default while a missing column throws. Cells are parsed with the
 * invariant culture, and whole numbers are read as floats and rounded. The weighted traffic list
 * and the difficulty steps are built only when CreateSpawnCarsTable and CreateDifficultyData are
 * called, while the starter packs are turned into objects once in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Persistent singleton with the balance tables: cars, upgrades, gears, stages, fuel, traffic
/// spawning, difficulty, ads, world bend, daily rewards, starter packs and the buy popup. Each table
/// is a TSV file in Resources/Tables whose first row names the columns; the Is*Ready flags rise as
/// the tables are read. A value asked for a row that is not there is 0 (1 for the multipliers).
/// </summary>
public class TSVManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; null until then.
    /// </summary>
    public static TSVManager instance;

    /// <summary>
    /// One table: rows of named columns, found by the value of the key column(s).
    /// </summary>
    private class Table
    {
        /// <summary>
        /// Header names; their position gives the cell index of every lookup.
        /// </summary>
        private readonly string[] columns;
        /// <summary>
        /// Data rows in file order, each split on tabs.
        /// </summary>
        private readonly List<string[]> rows = new List<string[]>();

        public Table(string text)
        {
            // Removing carriage returns lets files with either line ending split the same way.
            string[] lines = text.Replace("\r", "").Split('\n');
            columns = lines[0].Split('\t');
            for (int i = 1; i < lines.Length; i++)
            {
                // Blank lines, such as the one after a final newline, are not kept as rows.
                if (lines[i].Trim().Length > 0) rows.Add(lines[i].Split('\t'));
            }
        }

        /// <summary>
        /// Counts data rows only; the header is not one.
        /// </summary>
        public int Count { get { return rows.Count; } }

        private int Column(string name)
        {
            int index = Array.IndexOf(columns, name);
            // A column name missing from the header throws rather than giving a default.
            if (index < 0) throw new KeyNotFoundException("No column " + name);
            return index;
        }

        /// <summary>
        /// Returns the first row whose key cell parses to the value, or null when none does; key
        /// cells go through ParseInt, so "3.0" matches 3.
        /// </summary>
        public string[] Find(string key, int value)
        {
            int k = Column(key);
            return rows.Find(r => ParseInt(r[k]) == value);
        }

        /// <summary>
        /// Both key cells must match, and the first such row in file order wins.
        /// </summary>
        public string[] Find(string key1, int value1, string key2, int value2)
        {
            int k1 = Column(key1), k2 = Column(key2);
            return rows.Find(r => ParseInt(r[k1]) == value1 && ParseInt(r[k2]) == value2);
        }

        /// <summary>
        /// Positional access in file order, used by the loops that scan a whole table.
        /// </summary>
        public string[] Row(int index) { return rows[index]; }

        /// <summary>
        /// A null row, from a failed Find, short-circuits to the default before Column runs, so a
        /// misspelt column goes unnoticed while the row is missing.
        /// </summary>
        public string Text(string[] row, string column) { return row == null ? null : row[Column(column)]; }
        /// <summary>
        /// An empty or non-numeric cell makes float.Parse throw.
        /// </summary>
        public float Float(string[] row, string column, float missing = 0f) { return row == null ? missing : ParseFloat(row[Column(column)]); }
        public int Int(string[] row, string column, int missing = 0) { return row == null ? missing : ParseInt(row[Column(column)]); }
    }

    /// <summary>
    /// The invariant culture makes "1.5" parse the same whatever the device's locale.
    /// </summary>
    static float ParseFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    /// <summary>
    /// Integers pass through float and are rounded, so "12.0" and "11.6" both give 12.
    /// </summary>
    static int ParseInt(string s) { return Mathf.RoundToInt(ParseFloat(s)); }

    /// <summary>
    /// One starter-pack offer, a row of the packs table.
    /// </summary>
    public class StarterPack
    {
        /// <summary>
        /// Shared by all packs; only GetAvailablePack sets it, to the end time of the pack it
        /// returns.
        /// </summary>
        public static DateTime HideDate;

        /// <summary>
        /// Each field is filled in Start from the packs column of the same name.
        /// </summary>
        public int ID;
        public int CarOrder;
        public int CashAmount;
        public int HardAmount;
        public int ExtraLife;
        public float NearMissBonus;
        public float SpeedingBonus;
        public float WrongWayBonus;
        public int NoAds;
        public int DoubleCash;
        public int increaseGasCapacity;
        public int unlimitedGas;
        public float Hours;
    }

    /// <summary>
    /// The traffic difficulty of the running race, for the race log.
    /// </summary>
    public class Difficulty
    {
        /// <summary>
        /// Overwritten by every GetDifficulty call.
        /// </summary>
        public static float CurrentDifficulty;
    }

    /// <summary>
    /// Each stays null until its step in Start has run.
    /// </summary>
    private Table cars, carLevels, gears, stages, fuel, spawnSteps, spawnCars, difficulty, settings, world, daily, packs, buyPopup, shop, animations;
    private readonly List<StarterPack> packList = new List<StarterPack>();
    /// <summary>
    /// Pairs of traffic car id and running total of chance, in spawnCars row order.
    /// </summary>
    private readonly List<KeyValuePair<int, float>> spawnList = new List<KeyValuePair<int, float>>();
    /// <summary>
    /// Pairs of distance and difficulty for the current play mode, sorted by distance.
    /// </summary>
    private readonly List<KeyValuePair<int, float>> difficultyList = new List<KeyValuePair<int, float>>();

    /// <summary>
    /// Settings raise the ad flag, the car tables the steering flag, daily the reward flag and the
    /// built pack list the pack flag; the tables loaded in the third frame have no flag.
    /// </summary>
    public bool IsSteeringDataReady { get; private set; }
    public bool IsPackListReady { get; private set; }
    public bool IsDailyRewardDataReady { get; private set; }
    public bool IsAdManagementReady { get; private set; }

    //UNITY METHODS: ******************************************************************************
    void Awake()
    {
        // A second TSVManager, say from a reloaded scene, removes itself so the tables are kept by
        // the first.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        // Kept across scene loads so the tables are read only once.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Reads a table a frame; CarsData gets its cars once the car tables are in.
    /// </summary>
    IEnumerator Start()
    {
        // Settings come first; the ad values and every Setting lookup read from them.
        settings = Load("settings");
        IsAdManagementReady = true;
        // Each yield moves the remaining loads to the next frame.
        yield return null;

        cars = Load("cars");
        carLevels = Load("carLevels");
        gears = Load("gears");
        // These calls must come after cars, carLevels and gears are loaded.
        CarsData.instance.GenerateCarArray();
        CarsData.instance.UpdateCarBodyRotations();
        IsSteeringDataReady = true;
        yield return null;

        stages = Load("stages");
        fuel = Load("fuel");
        spawnSteps = Load("spawnSteps");
        spawnCars = Load("spawnCars");
        difficulty = Load("difficulty");
        world = Load("world");
        buyPopup = Load("buyPopup");
        shop = Load("shop");
        animations = Load("animations");
        yield return null;

        daily = Load("daily");
        IsDailyRewardDataReady = true;
        yield return null;

        // The list keeps file order, which GetAvailablePack walks to find the first pack that
        // qualifies.
        packs = Load("packs");
        for (int i = 0; i < packs.Count; i++)
        {
            string[] r = packs.Row(i);
            packList.Add(new StarterPack
            {
                ID = packs.Int(r, "ID"), CarOrder = packs.Int(r, "CarOrder"), CashAmount = packs.Int(r, "CashAmount"),
                HardAmount = packs.Int(r, "HardAmount"), ExtraLife = packs.Int(r, "ExtraLife"),
                NearMissBonus = packs.Float(r, "NearMissBonus"), SpeedingBonus = packs.Float(r, "SpeedingBonus"),
                WrongWayBonus = packs.Float(r, "WrongWayBonus"), NoAds = packs.Int(r, "NoAds"), DoubleCash = packs.Int(r, "DoubleCash"),
                increaseGasCapacity = packs.Int(r, "increaseGasCapacity"), unlimitedGas = packs.Int(r, "unlimitedGas"), Hours = packs.Float(r, "Hours")
            });
        }
        IsPackListReady = true;
    }

    static Table Load(string name)
    {
        // The asset path is "Tables/" plus the name; a missing asset makes the .text access throw.
        return new Table(Resources.Load<TextAsset>("Tables/" + name).text);
    }

    /// <summary>
    /// A key absent from the settings makes FindSetting return null, so the value is 0.
    /// </summary>
    private float Setting(string key) { return settings.Float(FindSetting(key), "value"); }
    private string[] FindSetting(string key)
    {
        for (int i = 0; i < settings.Count; i++)
        {
            // A linear scan for an exact key; the first match wins.
            if (settings.Text(settings.Row(i), "key") == key) return settings.Row(i);
        }
        return null;
    }

    //CARS: ***************************************************************************************
    private string[] Car(int car) { return cars.Find("car", car); }
    private string[] CarLevel(int car, int level) { return carLevels.Find("car", car, "level", level); }
    private string[] Gear(int car, int gear) { return gears.Find("car", car, "gear", gear); }

    /// <summary>
    /// With no row the model defaults to the index itself rather than 0.
    /// </summary>
    public int GetCarModel(int index) { return cars.Int(Car(index), "model", index); }
    public int GetCarPrice(int car) { return cars.Int(Car(car), "price"); }
    public int GetCarPremiumPrice(int car) { return cars.Int(Car(car), "premiumPrice"); }
    public int GetCarMaxPower(int car) { return cars.Int(Car(car), "maxPower"); }
    public int GetGearsCount(int car) { return cars.Int(Car(car), "gears"); }
    public float GetCarSteering(int car) { return cars.Float(Car(car), "steering"); }
    public float GetVelocityCarsMax(int car) { return cars.Float(Car(car), "velocityMax"); }
    public float GetBrakeVelocityMin(int car) { return cars.Float(Car(car), "brakeVelocityMin"); }
    public float GetBrakeVelocityMax(int car) { return cars.Float(Car(car), "brakeVelocityMax"); }
    public float GetBrakeTime(int car) { return cars.Float(Car(car), "brakeTime"); }
    public float ColliderWidth(int car) { return cars.Float(Car(car), "colliderWidth"); }
    public float ColliderHeight(int car) { return cars.Float(Car(car), "colliderHeight"); }
    public float GetCarNearMissScore(int car) { return cars.Float(Car(car), "nearMissScore"); }
    public float GetCarSpeedingScore(int car) { return cars.Float(Car(car), "speedingScore"); }
    public float GetCarWrongWayScore(int car) { return cars.Float(Car(car), "wrongWayScore"); }
    public float GetCarNearMissCash(int carID) { return cars.Float(Car(carID), "nearMissCash"); }
    public float GetCarSpeedingCash(int carID) { return cars.Float(Car(carID), "speedingCash"); }
    public float GetCarWrongWayCash(int carID) { return cars.Float(Car(carID), "wrongWayCash"); }
    /// <summary>
    /// Defaults to 1 when the car has no row.
    /// </summary>
    public float RotationMod(int carID) { return cars.Float(Car(carID), "rotationMod", 1f); }
    /// <summary>
    /// Colour 0 costs nothing without a lookup; every other colour of a car costs the same
    /// colorPrice.
    /// </summary>
    public int GetColorPrice(int car, int colorID) { return colorID == 0 ? 0 : cars.Int(Car(car), "colorPrice"); }
    public float GetFinishOffset(int carID, int stageID) { return cars.Float(Car(carID), "finishOffset"); }
    public float CameraMaxAngle(int carID) { return cars.Float(Car(carID), "cameraMaxAngle"); }
    public float CameraTurnMove(int carID) { return cars.Float(Car(carID), "cameraTurnMove"); }
    public float CameraAccelerationMove(int carID) { return cars.Float(Car(carID), "cameraAccelerationMove"); }
    public float CameraBrakingMove(int carID) { return cars.Float(Car(carID), "cameraBrakingMove"); }
    public float RotationTimeLR(int car) { return cars.Float(Car(car), "rotTimeLR"); }
    public float RotationTimeFront(int car) { return cars.Float(Car(car), "rotTimeFront"); }
    public float RotationTimeBack(int car) { return cars.Float(Car(car), "rotTimeBack"); }
    public float MaxRotationLR(int car) { return cars.Float(Car(car), "maxRotLR"); }
    public float MaxRotationFB(int car) { return cars.Float(Car(car), "maxRotFB"); }
    public float RotationTimeLR_FPP(int car) { return cars.Float(Car(car), "rotTimeLR_FPP"); }
    public float RotationTimeFront_FPP(int car) { return cars.Float(Car(car), "rotTimeFront_FPP"); }
    public float RotationTimeBack_FPP(int car) { return cars.Float(Car(car), "rotTimeBack_FPP"); }
    public float MaxRotationLR_FPP(int car) { return cars.Float(Car(car), "maxRotLR_FPP"); }
    public float MaxRotationFB_FPP(int car) { return cars.Float(Car(car), "maxRotFB_FPP"); }

    public int GetSpeedUpgradesCount(int car) { return cars.Int(Car(car), "speedUpgrades"); }
    public int GetExtraTimeUpgradesCount(int car) { return cars.Int(Car(car), "extraTimeUpgrades"); }
    public int GetLivesUpgradesCount(int car) { return cars.Int(Car(car), "livesUpgrades"); }
    /// <summary>
    /// carLevels rows are keyed by the pair (car, level); every per-level getter below reads the
    /// same row.
    /// </summary>
    public int GetSpeedUpgradePrice(int car, int level) { return carLevels.Int(CarLevel(car, level), "speedPrice"); }
    public int GetCarPower(int car, int speedUpgrade) { return carLevels.Int(CarLevel(car, speedUpgrade), "power"); }
    /// <summary>
    /// Both multipliers default to 1 when no row matches.
    /// </summary>
    public float GetCarSpeedMod(int car, int speedUpgrade) { return carLevels.Float(CarLevel(car, speedUpgrade), "speedMod", 1f); }
    public float GetTurnSpeed(int carID, int steerUpgrade) { return carLevels.Float(CarLevel(carID, steerUpgrade), "turnSpeed"); }
    public int GetExtraTimePrice(int car, int level) { return carLevels.Int(CarLevel(car, level), "extraTimePrice"); }
    public float GetExtraTimeMod(int car, int level) { return carLevels.Float(CarLevel(car, level), "extraTimeMod", 1f); }
    public int GetLifePrice(int car, int level) { return carLevels.Int(CarLevel(car, level), "lifePrice"); }

    /// <summary>
    /// Gear values come from the row keyed by (car, gear), 0 when none matches.
    /// </summary>
    public float GetTimeToMax(int car, int gear) { return gears.Float(Gear(car, gear), "timeToMax"); }
    public float GetVelocityMin(int car, int gear) { return gears.Float(Gear(car, gear), "velocityMin"); }
    public float GetVelocityMax(int car, int gear) { return gears.Float(Gear(car, gear), "velocityMax"); }

    //STAGES: *************************************************************************************
    private string[] Stage(int stageID) { return stages.Find("stage", stageID); }

    /// <summary>
    /// The number of stage rows, whatever their ids.
    /// </summary>
    public int StagesCount { get { return stages.Count; } }
    /// <summary>
    /// The cell's number is cast straight to the enum.
    /// </summary>
    public Global.PlayModeType StagePlayMode(int stageID) { return (Global.PlayModeType)stages.Int(Stage(stageID), "playMode"); }
    public Global.SceneType StageSceneType(int stageID) { return (Global.SceneType)stages.Int(Stage(stageID), "sceneType"); }
    public int GetTimeOfDay(int stageID) { return stages.Int(Stage(stageID), "timeOfDay"); }
    public int GasCost(int stageID) { return stages.Int(Stage(stageID), "gasCost"); }
    public float StageInitTime(int stageID) { return stages.Float(Stage(stageID), "initTime"); }
    public float StageFinishDistance(int stageID) { return stages.Float(Stage(stageID), "finishDistance"); }
    public int ReviveHardCost(int stageID) { return stages.Int(Stage(stageID), "reviveHardCost"); }
    public float StageReviveTime(int stageID) { return stages.Float(Stage(stageID), "reviveTime"); }
    /// <summary>
    /// True only when the cell rounds to exactly 1.
    /// </summary>
    public bool CanVideoRevive(int stageID) { return stages.Int(Stage(stageID), "videoRevive") == 1; }
    public float GetRotationMultiplier(int stageID) { return stages.Float(Stage(stageID), "rotationMultiplier", 1f); }
    public int StageGearRecommended(int stageID) { return stages.Int(Stage(stageID), "powerRecommended"); }
    public float CashDistance(int stageID) { return stages.Float(Stage(stageID), "cashDistance"); }
    public float CashFast(int stageID) { return stages.Float(Stage(stageID), "cashFast"); }
    public int CashNearMiss(int stageID) { return stages.Int(Stage(stageID), "cashNearMiss"); }
    public float CashWrongWay(int stageID) { return stages.Float(Stage(stageID), "cashWrongWay"); }
    /// <summary>
    /// Reads the column "reward" plus the star count, so 2 stars reads "reward2"; 0 stars gives 0
    /// without a lookup, and a count with no such column throws.
    /// </summary>
    public int GetReward(int stageID, int stars) { return stars < 1 ? 0 : stages.Int(Stage(stageID), "reward" + stars); }

    public StageMission MissionOvertake(int stageID)
    {
        // The stage row is found once for the target and once for the reward.
        return new StageMission(StageMission.MissionType.OVERTAKE, stages.Int(Stage(stageID), "overtakes"), stages.Int(Stage(stageID), "overtakesReward"));
    }

    public StageMission MissionWrongWay(int stageID)
    {
        // The wrong-way target is read as a float, unlike the overtake target.
        return new StageMission(StageMission.MissionType.WRONG_WAY, stages.Float(Stage(stageID), "wrongWay"), stages.Int(Stage(stageID), "wrongWayReward"));
    }

    /// <summary>
    /// Both gate lists are semicolon-separated cells of the stage row.
    /// </summary>
    public float[] TimeGatesDistances(int stageID) { return FloatList(stages.Text(Stage(stageID), "gateDistances")); }
    public float[] TimeGateBonus(int stageID) { return FloatList(stages.Text(Stage(stageID), "gateBonus")); }

    static float[] FloatList(string text)
    {
        // A missing row gives null text, which, like an empty cell or "-", means no values.
        if (string.IsNullOrEmpty(text) || text == "-") return new float[0];
        // "100;250.5" gives { 100, 250.5 }, each part parsed with the invariant culture.
        return Array.ConvertAll(text.Split(';'), ParseFloat);
    }

    //FUEL: ***************************************************************************************
    private string[] Fuel(int capacityLevel) { return fuel.Find("level", capacityLevel); }

    /// <summary>
    /// One less than the number of fuel rows: 5 rows give 4.
    /// </summary>
    public int GasUpdateCount { get { return fuel.Count - 1; } }
    public int GasMaxCount(int capacityLevel) { return fuel.Int(Fuel(capacityLevel), "maxCount"); }
    public int GasCostMax(int capacityLevel) { return fuel.Int(Fuel(capacityLevel), "upgradePrice"); }
    public int GasAddCount(int capacityLevel) { return fuel.Int(Fuel(capacityLevel), "upgradeAdds"); }
    public int GasHardCost(int capacityLevel) { return fuel.Int(Fuel(capacityLevel), "refillPrice"); }
    public int GasRegen(int capacityLevel) { return fuel.Int(Fuel(capacityLevel), "regen"); }
    public int GasTimeRegen(int capacityLevel) { return fuel.Int(Fuel(capacityLevel), "regenMinutes"); }
    public int GasVideo(int capacityLevel) { return fuel.Int(Fuel(capacityLevel), "videoFuel"); }
    /// <summary>
    /// The fuel a rewarded video adds: the bonus, as far as the tank takes it (0 when full).
    /// </summary>
    public int BonusGas(int currentFuel)
    {
        // The tank size comes from the stored capacity level (0 when unset). A tank of 10 holding
        // 7 leaves room 3; holding 12 gives -2, taken as 0.
        int room = GasMaxCount(PlayerPrefs.GetInt(Global.PlayerPrefsName.fuelCapacity, 0)) - currentFuel;
        // The setting is truncated and capped by the room: a bonus of 5 with room 3 gives 3.
        return Mathf.Clamp((int)Setting("BonusGas"), 0, Mathf.Max(room, 0));
    }
    /// <summary>
    /// Both settings are truncated before use: base 2, 3 per fuel and 4 fuel give 2 + 4 * 3 = 14.
    /// </summary>
    public int BonusHard(int fuel) { return (int)Setting("BonusHardBase") + fuel * (int)Setting("BonusHardPerFuel"); }

    //TRAFFIC: ************************************************************************************
    private string[] SpawnStep(int speed)
    {
        // Keeps the last row in file order whose speed threshold is at or below the speed. With
        // rows 0, 50 and 100, speed 70 picks row 50; a speed below every threshold gives null, so
        // period 0 and distanceMod 1.
        string[] found = null;
        for (int i = 0; i < spawnSteps.Count; i++)
        {
            if (spawnSteps.Int(spawnSteps.Row(i), "speed") <= speed) found = spawnSteps.Row(i);
        }
        return found;
    }

    /// <summary>
    /// Reads the setting "CarLimit" plus the index, e.g. "CarLimit2".
    /// </summary>
    public int GetCarToSpawnCount(int index) { return (int)Setting("CarLimit" + index); }
    public float PlayerSpeedSpawn { get { return Setting("PlayerSpeedSpawn"); } }
    public float GetSpawnPeriod(int speed) { return spawnSteps.Float(SpawnStep(speed), "period"); }
    public float GetSpawnDistanceMod(int carID, int speed)
    {
        // The speed step's and the car's modifiers multiply, each 1 when its row is missing.
        return spawnSteps.Float(SpawnStep(speed), "distanceMod", 1f) * spawnCars.Float(spawnCars.Find("car", carID), "distanceMod", 1f);
    }

    /// <summary>
    /// The weighted list GetCarIDToSpawn draws from: each traffic car with its chance, summed up.
    /// </summary>
    public void CreateSpawnCarsTable()
    {
        // Clearing first keeps a rebuild from appending a second copy.
        spawnList.Clear();
        float total = 0f;
        for (int i = 0; i < spawnCars.Count; i++)
        {
            string[] r = spawnCars.Row(i);
            float chance = spawnCars.Float(r, "chance");
            // Cars with zero or negative chance are left out and can never be drawn.
            if (chance <= 0f) continue;
            total += chance;
            // The stored value is the running total: chances 2, 3 and 5 give 2, 5 and 10.
            spawnList.Add(new KeyValuePair<int, float>(spawnCars.Int(r, "car"), total));
        }
    }

    /// <summary>
    /// The last running total, or 0 when the list is empty; a roll in [0, total) selects by weight.
    /// </summary>
    public float SpawnListTotalChance { get { return spawnList.Count == 0 ? 0f : spawnList[spawnList.Count - 1].Value; } }

    public int GetCarIDToSpawn(float rolledChance)
    {
        foreach (KeyValuePair<int, float> entry in spawnList)
        {
            // The first entry whose total exceeds the roll wins: with totals 2, 5 and 10, a roll
            // of 4.9 picks the second car.
            if (rolledChance < entry.Value) return entry.Key;
        }
        // A roll at or above the total falls back to the last car; this needs at least one entry.
        return spawnList[spawnList.Count - 1].Key;
    }

    /// <summary>
    /// The difficulty steps of the chosen play mode, by distance travelled.
    /// </summary>
    public void CreateDifficultyData()
    {
        // Rows are filtered by Global.playModeType at call time, so the list must be rebuilt after
        // the mode changes.
        difficultyList.Clear();
        for (int i = 0; i < difficulty.Count; i++)
        {
            string[] r = difficulty.Row(i);
            if (difficulty.Int(r, "playMode") == (int)Global.playModeType)
                difficultyList.Add(new KeyValuePair<int, float>(difficulty.Int(r, "distance"), difficulty.Float(r, "difficulty")));
        }
        // Sorting by distance lets GetDifficulty end its scan on the highest step reached.
        difficultyList.Sort((a, b) => a.Key.CompareTo(b.Key));
    }

    public float GetDifficulty(int distance)
    {
        float value = 1f;
        foreach (KeyValuePair<int, float> step in difficultyList)
        {
            // With steps (0, 1.0), (500, 1.5) and (1000, 2), distance 700 gives 1.5; before the
            // first step or with no steps the value stays 1.
            if (step.Key <= distance) value = step.Value;
        }
        Difficulty.CurrentDifficulty = value;
        return value;
    }

    //SCORING AND DRIVING: ************************************************************************
    public int NearMissY { get { return (int)Setting("NearMissY"); } }
    /// <summary>
    /// These scoring values come from the setting of the same name, truncated to int, and are 0
    /// when the key is absent.
    /// </summary>
    public int NearMissU { get { return (int)Setting("NearMissU"); } }
    public int NearMissJ { get { return (int)Setting("NearMissJ"); } }
    public int OverTakeO { get { return (int)Setting("OverTakeO"); } }
    public int OverTakeP { get { return (int)Setting("OverTakeP"); } }
    public int OverTakeA { get { return (int)Setting("OverTakeA"); } }
    public float ResetT { get { return Setting("ResetT"); } }
    public int SpeedScoreX { get { return (int)Setting("SpeedScoreX"); } }
    public int SpeedScoreY { get { return (int)Setting("SpeedScoreY"); } }
    public int SpeedScoreZ { get { return (int)Setting("SpeedScoreZ"); } }
    public int SpeedingX { get { return (int)Setting("SpeedingX"); } }
    public int SpeedingE { get { return (int)Setting("SpeedingE"); } }
    public int WrongWayR { get { return (int)Setting("WrongWayR"); } }
    public int WrongWayT { get { return (int)Setting("WrongWayT"); } }
    public float TiltXCount(int index) { return Setting("TiltX" + index); }
    /// <summary>
    /// True only when the setting is exactly 1.
    /// </summary>
    public bool FollowsOrder { get { return Setting("FollowsOrder") == 1f; } }

    //ADS: ****************************************************************************************
    public int EntrySessionCounter { get { return (int)Setting("EntrySessionCounter"); } }
    /// <summary>
    /// The ad counters are settings of the same name, truncated and 0 when absent.
    /// </summary>
    public int IngameSessionCounter { get { return (int)Setting("IngameSessionCounter"); } }
    public int IngameRotationStart { get { return (int)Setting("IngameRotationStart"); } }
    public int IngameRotationCounter { get { return (int)Setting("IngameRotationCounter"); } }
    public int IngameMoveForward { get { return (int)Setting("IngameMoveForward"); } }

    //WORLD: **************************************************************************************
    private string[] World(int id) { return world.Find("scene", id); }
    /// <summary>
    /// minMax 0 reads the "Min" column and any other value "Max": ("upAngle", 1) reads
    /// "upAngleMax". World rows are keyed by their "scene" cell.
    /// </summary>
    private float WorldRange(int id, string column, int minMax) { return world.Float(World(id), column + (minMax == 0 ? "Min" : "Max")); }

    public float LineWidth(int sceneType) { return world.Float(World(sceneType), "lineWidth"); }
    public float Curb(int sceneType) { return world.Float(World(sceneType), "curb"); }
    /// <summary>
    /// Defaults to 1 when the scene has no row.
    /// </summary>
    public float BendMod(int id) { return world.Float(World(id), "bendMod", 1f); }
    public float WorldLeftChance(int id) { return world.Float(World(id), "leftChance"); }
    public float WorldRightChance(int id) { return world.Float(World(id), "rightChance"); }
    public float WorldStraightChance(int id) { return world.Float(World(id), "straightChance"); }
    public float WorldUpChance(int id) { return world.Float(World(id), "upChance"); }
    public float WorldDownChance(int id) { return world.Float(World(id), "downChance"); }
    public float WorldFlatChance(int id) { return world.Float(World(id), "flatChance"); }
    public float WorldInitTimeRange(int id, int minMax) { return WorldRange(id, "initTime", minMax); }
    public float WorldNextTimeRange(int id, int minMax) { return WorldRange(id, "nextTime", minMax); }
    public float WorldUpAngleRange(int id, int minMax) { return WorldRange(id, "upAngle", minMax); }
    public float WorldDownAngleRange(int id, int minMax) { return WorldRange(id, "downAngle", minMax); }
    public float WorldRightAngleRange(int id, int minMax) { return WorldRange(id, "rightAngle", minMax); }
    public float WorldLeftAngleRange(int id, int minMax) { return WorldRange(id, "leftAngle", minMax); }

    //REWARDS AND SHOP: ***************************************************************************
    public int DailyRewardSoft(int day) { return daily.Int(daily.Find("day", day), "soft"); }
    /// <summary>
    /// Daily rows are keyed by day, and all three rewards of a day come from one row.
    /// </summary>
    public int DailyRewardHard(int day) { return daily.Int(daily.Find("day", day), "hard"); }
    public int DailyRewardCarID(int day) { return daily.Int(daily.Find("day", day), "car"); }
    public float WeekMultiplier(int index) { return Setting("WeekMultiplier" + index); }
    /// <summary>
    /// Both read the amount cell of the shop row with that index.
    /// </summary>
    public int HardAmount(int index) { return shop.Int(shop.Find("index", index), "amount"); }
    public int SoftAmount(int index) { return shop.Int(shop.Find("index", index), "amount"); }
    /// <summary>
    /// buyPopup rows are keyed by the pair (slot, currency).
    /// </summary>
    public int PopupPurchaseType(int slot, int currency) { return buyPopup.Int(buyPopup.Find("slot", slot, "currency", currency), "purchaseType"); }
    public int PopupLabelID(int slot, int currency) { return buyPopup.Int(buyPopup.Find("slot", slot, "currency", currency), "label"); }

    public int AnimationsCount { get { return animations.Count; } }
    /// <summary>
    /// Animation rows are keyed by their "anim" cell.
    /// </summary>
    public int DrawProb(int anim) { return animations.Int(animations.Find("anim", anim), "drawProb"); }
    public int DrawAgain(int anim) { return animations.Int(animations.Find("anim", anim), "drawAgain"); }

    //STARTER PACKS: ******************************************************************************
    public StarterPack GetAvailablePack(int index) { return packList[index]; }

    /// <summary>
    /// The first pack after the last one bought ("shownPackId") and the last one that ran out
    /// ("lastPackId") whose car the player does not own. Its offer runs for its hours from the
    /// first time it is offered; HideDate is when it ends.
    /// </summary>
    public StarterPack GetAvailablePack()
    {
        // Unset keys read 0, so the first candidate id is 1; shownPackId 2 with lastPackId 3 gives
        // 4.
        int firstID = Mathf.Max(PlayerPrefs.GetInt("shownPackId", 0), PlayerPrefs.GetInt("lastPackId", 0) + 1);
        foreach (StarterPack pack in packList)
        {
            // Packs are scanned in file order and ids below the candidate are passed over.
            if (pack.ID < firstID) continue;
            // A pack whose car is already available is passed over; without car info, or with a
            // CarOrder past its end, the pack stays a candidate.
            if (CarsData.carsInfo != null && pack.CarOrder < CarsData.carsInfo.Length && CarsData.carsInfo[pack.CarOrder].available) continue;

            string startKey = "packStart" + pack.ID;
            if (!PlayerPrefs.HasKey(startKey))
            {
                // The start is stored in round-trip format the first time a pack gets this far, so
                // later calls count from the same moment.
                PlayerPrefs.SetString(startKey, DateTime.Now.ToString("o"));
                PlayerPrefs.Save();
            }
            // RoundtripKind keeps the stored kind, so the time compares consistently with
            // DateTime.Now; a 24-hour pack started at noon ends at noon the next day.
            DateTime hideDate = DateTime.Parse(PlayerPrefs.GetString(startKey), null, DateTimeStyles.RoundtripKind).AddHours(pack.Hours);
            // An expired pack is passed over, so the next qualifying pack's timer starts.
            if (hideDate <= DateTime.Now) continue;

            // Set only when a pack is returned; a null result leaves the previous end time.
            StarterPack.HideDate = hideDate;
            return pack;
        }
        return null;
    }
}
