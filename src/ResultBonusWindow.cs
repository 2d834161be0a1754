/*
 * Shows the run result: the overtake count, the soft-currency balance and the reward earned.
 * OnEnable works out the reward from overtakes, applies the double-money and night-city
 * multipliers, credits it at once and sets the phase to afterCounting. Update runs a small phase
 * machine. In afterCounting it shows the button and moves to none, in none Escape opens the
 * garage, and in counting it animates the total and credits it when done.
 */
using UnityEngine;

public class ResultBonusWindow : MonoBehaviour {
    public TextMesh moneyText;
    public TextMesh overtakes;
    public TextMesh totalMoney;
    public GameObject button;
    /// <summary>
    /// counting animates the total, afterCounting reveals the button once, and none waits for
    /// Escape.
    /// </summary>
    private enum ScorePhase
    {
        counting,
        afterCounting,
        none
    }

    ScorePhase scorePhase = ScorePhase.none;

    float speed;
    float totalMoneyCurr;
    int totalMoneyCount;

    public void Show(){
        gameObject.SetActive(true);
    }	

    private void OnEnable()
    {
        overtakes.text = GameController.instance.playerObj.overTaked.ToString();
        int money = (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
        moneyText.text = money.ToString();

        // Example: 7 overtakes, dailyReward 10, a double-money flag and the night_city scene give
        // 7 * 10 * 2 * 2 = 280.
        totalMoneyCount = GameController.instance.playerObj.overTaked * Global.dailyReward;
        if (PlayerPrefs.GetInt("doubleMoney", 0)==1|| PlayerPrefs.GetInt("doubleMoneyNoAds", 0)==1)
        {
            totalMoneyCount *= 2;
        }

        if (Global.sceneType==Global.SceneType.night_city)
        {
            totalMoneyCount *= 2;
        }

        setNewMoney();
    }

    private void setNewMoney()
    {
        ShopManager.instance.CreditBalance(totalMoneyCount, ShopManager.CurrencyType.soft);
        moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
        scorePhase = ScorePhase.afterCounting;
        totalMoney.text = totalMoneyCount.ToString();
    }

    private void StartCounting()
    {
        scorePhase = ScorePhase.counting;
        // Speed is money per second, so the count-up lasts about as long as the coin sound.
        speed = totalMoneyCount / SoundManager.instance.GetCoinSoundLength();
    }

    void Update()
    {
        if (scorePhase == ScorePhase.none)
        {
            // Escape is ignored while the loading window is showing.
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape) && !GameInterface.instance.loadingWindow.activeSelf)
            {
                GameInterface.instance.OpenGarage();
            }
        }
        if (scorePhase == ScorePhase.counting)
        {
            totalMoneyCurr += Time.deltaTime * speed;
            // On reaching the target the total is clamped to the exact amount, credited, and the
            // phase moves on.
            if (totalMoneyCurr >= totalMoneyCount)
            {
                totalMoneyCurr = totalMoneyCount;
                ShopManager.instance.CreditBalance(totalMoneyCount, ShopManager.CurrencyType.soft);
                moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
                scorePhase = ScorePhase.afterCounting;
            }
            totalMoney.text = ((int)totalMoneyCurr).ToString(); 
        }
        else if (scorePhase == ScorePhase.afterCounting)
        {
            // Runs for one frame only, then the window returns to none, where Escape handling
            // applies.
            button.SetActive(true);
            scorePhase = ScorePhase.none;
        }
    }
}
