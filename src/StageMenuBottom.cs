/*
 * Bottom stage-menu panel that shows the three-star reward and slides in or out.
 */
using UnityEngine.UI;
using UnityEngine;

public class StageMenuBottom : MonoBehaviour
{
    [SerializeField]  
    private Text _3StarsReward = null;
    [SerializeField]
    private SlidingPanelByPivot _slidePanel;

    /// <summary>
    /// The reward value for 3 stars
    /// </summary>
    public void UpdateReward()
    {
        // Looks up the current stage's reward at three stars.
        _3StarsReward.text = TSVManager.instance.GetReward(StageController.s_currentStageID, 3).ToString();
    }

    public void Show(bool show, bool instant = false)
    {
        _slidePanel.Slide(show, instant);
    }
}
