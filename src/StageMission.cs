/*
 * Holds one mission's type, target condition, reward and current progress. A condition of zero
 * marks the mission unavailable, and progress is capped at the condition. The float overloads
 * round to the nearest integer and defer to the integer logic.
 */
using UnityEngine;

public class StageMission
{
    /// <summary>
    /// These names are indexed by the MissionType value: OVERTAKE is 0 and WRONG_WAY is 2.
    /// </summary>
    private readonly string[] MissionNames = new string[]
    { "Overtake\nMission",
        "One Wheel\nMission",
        "Wrong Way\nMission"
    };

    int _Condition = 0;
    int _Reward = 0;

    int _Progress = 0;

    MissionType _Type;

    MissionUI _UI = null;

    public StageMission(MissionType type, int condition, int reward)
    {
        _Type = type;
        _Condition = condition;
        _Reward = reward;
    }

    public StageMission(MissionType type, float condition, int reward)
    {
        _Type = type;
        // Mathf.RoundToInt rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
        _Condition = Mathf.RoundToInt(condition);
        _Reward = reward;
    }

    public MissionType Type { get { return _Type; } }

    public int Condition
    {
        get { return _Condition; }
    }

    public string ConditionString
    {
        get { return _Condition > 0 ? _Condition.ToString("N0") : "-"; }
    }

    public int Progress
    {
        get { return _Progress; }
        // Progress is capped at the condition: with a condition of 10, setting 12 stores 10.
        set { _Progress = Mathf.Min(value, Condition); }
    }

    public int Reward
    {
        get { return _Reward; }
    }

    public bool IsAvailable
    {
        get { return _Condition > 0; }
    }

    public bool IsFinished(int value)
    {
        return value >= _Condition;
    }

    public bool IsFinished(float value)
    {
        return Mathf.RoundToInt(value) >= _Condition;
    }

    public string MissionName
    {
        get { return MissionNames[(int)_Type]; }
    }

    public MissionUI UI
    {
        get { return _UI; }
        private set { _UI = value; }
    }

    public int CheckAndGetReward(int value)
    {
        // The reward is paid when the value reaches the condition. With a condition of 0, any
        // non-negative value pays.
        return IsFinished(value) ? Reward : 0;
    }

    public int CheckAndGetReward(float value)
    {
        return CheckAndGetReward(Mathf.RoundToInt(value));
    }

    public void RegisterUI(MissionUI ui)
    {
        UI = ui;
    }

    public enum MissionType
    {
        OVERTAKE = 0,
        WRONG_WAY = 2
    }
}
