/*
 * Builds the in-game mission list for the current stage and keeps it updated. Awake registers this
 * controller only in story mode and always starts hidden. SetMissions clones a template row for
 * each available mission and attaches the row to its mission, so SetProgress can write the capped
 * progress back through mission.UI.
 */
using System.Linq;
using UnityEngine;

public class StageMissions : MonoBehaviour
{
    [SerializeField]
    public Sprite[] missionSprites;

    [SerializeField]
    MissionUI _MissionUI;
    
    private void Awake()
    {
        if(Global.isStoryMode)
            StageController.RegisterMissionsController(this);

        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetMissions()
    {
        int index = 0;
        MissionUI ui;

        foreach (StageMission mission in StageController.Current.AvailableMissions)
        {
            // Each clone sits under the template's parent, 75 units lower per row; the second row
            // lands at y -75.
            ui = Instantiate(_MissionUI);
            ui.transform.SetParent(_MissionUI.transform.parent);
            ui.transform.localPosition = new Vector3(0, -75 * index, 0);
            // The sprite is picked by the mission type's integer value, so missionSprites needs an
            // entry at index 2 for wrong-way missions.
            ui.Set(mission.MissionName, mission.Condition, 0, missionSprites[(int)mission.Type]);
            ui.gameObject.SetActive(true);

            if (mission.Type == StageMission.MissionType.OVERTAKE)
            {
                StageController.Current.Overtake.RegisterUI(ui);
            }
            else if (mission.Type == StageMission.MissionType.WRONG_WAY)
            {
                StageController.Current.WrongWay.RegisterUI(ui);
            }

            index++;
        }
    }

    public void SetProgress(StageMission.MissionType type, int progress)
    {
       
        // The mission is looked up among the current stage's available missions, so progress for a
        // type the stage doesn't offer is ignored. The progress setter caps the value, and the row
        // shows the capped figure.
        StageMission mission = StageController.Current.AvailableMissions.FirstOrDefault(m => m.Type == type);
        
        if (mission != null && mission.IsAvailable)
        {
            mission.Progress = progress;
            mission.UI.SetProgess(mission.Progress, mission.Condition);
        }
    }

    public void SetProgress(StageMission.MissionType type, float progress)
    {
        SetProgress(type, Mathf.RoundToInt(progress));
    }

}
