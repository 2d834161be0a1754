using UnityEngine;

/// <summary>
/// The story-mode results: a won stage earns one star and each available mission finished one
/// more. The stars are kept by StarsController's rules (which also open the next stage), the
/// stage's reward for them is credited, and the result window follows with its buttons.
/// </summary>
public class StageSummary : MonoBehaviour
{
    public StarsController starsController;
    public TextMesh rewardText;
    public ResultWindow resultWindow;

    private int _Reward;
    private bool _Doubled;

    public int StarsCount { get; private set; }

    public void Show()
    {
        int stageID = StageController.s_currentStageID;
        StageController stage = StageController.Current;

        StarsCount = 0;
        if (GameController.instance.StageWon)
        {
            StarsCount = 1;
            if (stage.Overtake.IsAvailable && stage.Overtake.IsFinished(GameController.instance.playerObj.overTaked)) StarsCount++;
            if (stage.WrongWay.IsAvailable && stage.WrongWay.IsFinished(GameController.instance.wrongWayDistance)) StarsCount++;
        }

        starsController.SetStars(stageID, StarsCount);
        starsController.ShowStars(stageID, StarsCount);

        _Reward = TSVManager.instance.GetReward(stageID, StarsCount);
        _Doubled = false;
        ShopManager.instance.CreditBalance(_Reward, ShopManager.CurrencyType.soft);
        PlayerPrefs.Save();

        gameObject.SetActive(true);
        rewardText.text = _Reward.ToString("N0");
        resultWindow.Show();
    }

    /// <summary>
    /// After a watched video the stage reward is paid once more, and only once.
    /// </summary>
    public void DoubleMoney()
    {
        if (_Doubled) return;
        _Doubled = true;
        ShopManager.instance.CreditBalance(_Reward, ShopManager.CurrencyType.soft);
        PlayerPrefs.Save();
        rewardText.text = (_Reward * 2).ToString("N0");
        resultWindow.moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
    }
}
