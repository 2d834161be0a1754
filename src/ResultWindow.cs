/*
 * Runs the end-of-run results screen. Each time it is enabled, it adds the run's statistics to the
 * saved totals, saves high scores and reports leaderboard and achievement progress. It also works
 * out the cash earned in each category and credits it, and Update then counts those amounts up on
 * screen one category after another through ScorePhase. Buttons go through InvokeAfterCounting,
 * which snaps the counters to their final values before acting. Rewarded videos and purchases add
 * a second copy of the cash through AddTotalMoney, whose Update-driven animation can credit the
 * balance when it ends. A one-second timer regenerates fuel from a saved timestamp, while a
 * coroutine and a repeating connectivity check decide which ad, revive and double-cash controls
 * appear.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text;
using UnityEngine.SceneManagement;
using System;

public class ResultWindow : MonoBehaviour {

	public TextMesh moneyText;

	public TextMesh scoreText;

	public TextMesh overallDistance;
	public TextMesh overallDistanceMoney;

	public TextMesh overtakes;
	public TextMesh overtakesMoney;

	public TextMesh over100;
	public TextMesh over100Money;

	public TextMesh wrongWay;
	public TextMesh wrongWayMoney;

	public TextMesh oneWheelMoney;
	public TextMesh endMoney;

	public TextMesh doubleMoney;

	public TextMesh twitReward;

	public TextMesh noVideoText;
	public TextMesh twitterText;
	public TextMesh purchaseText;
	public TextMesh priceText;
	public TextMesh priceText2;

	public TextMesh doubleVideoText;

	public TextMesh oneWheel;

	public GameObject highScore;
	public GameObject videoButton;
	public GameObject reviveButton;
	public GameObject reviveNotActive;
	public GameObject doubleButton;
	public GameObject doubleNotActive;
	public GameObject purchaseButton;
	public GameObject twitterPopup;
	public GameObject wrongWayPanel;
    public GameObject[] doubleAdActive;
    public GameObject[] doubleAdNoActive;
	public GameObject blendDoubleCashNoAds;

	public CoinController coinTop;
	public CoinController coinMiddle;
	public CoinController coinBottom;

	public CurrencyPanel currencyPanel;

	public GasTimerSlider gasSlider;
	public TextMesh gasTimerText;

	/// <summary>
	/// Update advances through these in declaration order from overallDistance to totalMoney, and
	/// each phase sets the next phase and its counting speed. breakCounting writes every final
	/// value in a single frame. none means counting is idle, which is also the state that lets
	/// Escape leave to the garage.
	/// </summary>
	enum ScorePhase
	{
		overallDistance,
		overtakes,
		over100,
		oneWheel,
		wrongWay,
		totalMoney,
		afterCounting,
		breakCounting,
	    none
	}

	public GameObject sliderAdPremium;

	[SerializeField] private GameObject restartButton;
	[SerializeField] private GameObject nextStageButton;
	[SerializeField] private GameObject shopButton;

	[SerializeField] private TextMesh RefillPriceText;

	[SerializeField] private MissionUI _Mission;
	[SerializeField] private StageMissions stageMissions;


	/// <summary>
	/// Starts idle so Update counts nothing until OnEnable or StartCounting sets overallDistance.
	/// </summary>
	private ScorePhase scorePhase = ResultWindow.ScorePhase.none;



	/// <summary>
	/// Values currently shown for each category, rising each frame toward the matching *MoneyCount
	/// target.
	/// </summary>
	private float overallDistanceCurr;
	private float overtakesCurr;
	private float over100Curr;
	private float oneWheelCurr;
	private float wrongWayCurr;
	private float totalMoneyCurr;


	/// <summary>
	/// Cash per category for the whole run. These persist across repeated showings after a revive,
	/// so they are the animation targets and the base for the next session difference.
	/// </summary>
	private int overallDistanceMoneyCount;
	private int overtakesMoneyCount;
	private int over100MoneyCount;
	private int oneWheelMoneyCount;
	private int wrongWayMoneyCount;
	private int totalMoneyCount;
	private int additionalMoney;


	/// <summary>
	/// Cash earned since this window was last shown. For example, distance cash of 30 at the first
	/// results and 45 after a revive gives a session value of 15.
	/// </summary>
	private int sessionDistanceMoney;
	private int sessionOvertakesMoney;
	private int sessionOver100Money;
	private int sessionOneWheelMoney;
	private int sessionWrongWayMoney;
	private int sessionTotalMoney;
	private int sessionAdditionalMoney;
	/// <summary>
	/// Statistics already added to Global scores by earlier showings, so a later showing adds only
	/// the difference.
	/// </summary>
	private float addedDistance;
	private int addedNearMisses;
	private int addedCrashes;

	private bool doubleCash = false;
	private bool doubleCashBought = false;

	private ShopManager.PurchaseType purchaseType;

	/// <summary>
	/// Counting speed in units per second. Each category gets time/4 seconds, so a target of 279
	/// gives 279 / 0.279 = 1000 per second.
	/// </summary>
	private float speed = 250;
	private float time = 1.116f;
	/// <summary>
	/// State of the AddTotalMoney animation. creditMoneyBalance makes Update credit the soft
	/// balance once when that animation finishes; without it the animation only updates the labels.
	/// </summary>
	private bool addingMoney;
	private bool creditMoneyBalance;
	private bool additionalMoneyCounting;
	private int addingFrameCount;
	private int currentFrame;
	private int moneyCount;
	/// <summary>
	/// Soft balance captured in Awake; endMoney shows the current balance minus this value.
	/// </summary>
	private int startMoneyBalance;

	private float addedMoney;

	private bool doubleWatchActivated;
    /// <summary>
    /// Set after a rewarded video doubles the cash, and cleared again in Awake.
    /// </summary>
    public static bool s_IsAfterVideo = false;

	public GameObject fuelButtonGroup;
	public GameObject refillGasButton;
	public GameObject hardPurchase;

	private void Awake()
	{
		// Awake runs before the first OnEnable, so this captures the balance before the run's cash
		// is credited.
		startMoneyBalance = (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
        s_IsAfterVideo = false;
	}

	/// <summary>
	/// Activates the window, which triggers OnEnable if it was inactive. It then shows either the
	/// fuel widgets or the hard-currency purchase, depending on the configuration flag.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		fuelButtonGroup.SetActive(ConfigurationManager.Instance.configuration.fuelAvailable);
		if (refillGasButton != null)
		{
			refillGasButton.SetActive(ConfigurationManager.Instance.configuration.fuelAvailable);
		}
		if (hardPurchase != null)
		{
			hardPurchase.SetActive(!ConfigurationManager.Instance.configuration.fuelAvailable);
		}
	}

	// Use this for initialization
	void Start () {
		// Start runs once, after the first OnEnable has already computed
		// overallDistanceMoneyCount, so the first phase speed uses that count.
		doubleCash = false;
	    doubleWatchActivated = false;
		StartCounting();
	}

	/// <summary>
	/// Runs on every activation, including a second showing after a revive. Statistics, high scores
	/// and achievements come first, then cash is computed and credited, then counting starts.
	/// UpdateDoubleMoney depends on the doubled totalMoneyCount, so it must come after the
	/// crediting.
	/// </summary>
	private void OnEnable()
	{
		StartCoroutine("TryShowingSlider");

		// Offers whichever item the player does not yet own. For example, doubleMoney=1 and
		// noAds=0 gives NoAds; owning neither or both falls through to the combined product.
		if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 && PlayerPrefs.GetInt("noAds", 0) == 0)
		{
			purchaseType = ShopManager.PurchaseType.NoAds;
		}
		else if (PlayerPrefs.GetInt("doubleMoney", 0) == 0 && PlayerPrefs.GetInt("noAds", 0) == 1)
		{
			purchaseType = ShopManager.PurchaseType.DoubleMoney;
		}
		else
		{
			purchaseType = ShopManager.PurchaseType.DoubleMoneyNoAds;
		}

		// The next-stage button replaces restart only in story mode, after a won stage, and while
		// the current stage ID is below 59.
		if (Global.isStoryMode && GameController.instance.StageWon  && StageController.s_currentStageID < 59)
		{
			nextStageButton.SetActive(true);
			restartButton.SetActive(false);
		}
		else
		{
			if (nextStageButton)
			{
				nextStageButton.SetActive(false);
			}
			if (restartButton)
			{
				restartButton.SetActive(true);
			}
		}

		// While the menu tutorial flag is 1, the next-stage and shop buttons are hidden regardless
		// of the choice above.
		if (PlayerPrefs.GetInt("MenuTutorialProgress") == 1)
		{
			nextStageButton.SetActive(false);
			shopButton.SetActive(false);
		}
		currencyPanel.UpdateAll();
		GasTimerStart();

		if (fuelButtonGroup != null)
		{
			fuelButtonGroup.SetActive(ConfigurationManager.Instance.configuration.fuelAvailable);
		}
		if (refillGasButton != null)
		{
			refillGasButton.SetActive(ConfigurationManager.Instance.configuration.fuelAvailable);
		}
		if (ConfigurationManager.Instance.configuration.fuelAvailable)
		{
			// The gas slider is shown only while fuel is below the maximum.
			if (Global.CurrentFuel < Global.MaxGasSize)
			{
				gasSlider.gameObject.SetActive(true);
				gasSlider.SlideOut(1.0f);
			}
			else
			{
				gasSlider.SlideIn(1.0f);
				gasSlider.gameObject.SetActive(false);
			}
		}
		if (refillGasButton != null)
		{
			refillGasButton.SetActive(ConfigurationManager.Instance.configuration.fuelAvailable);
		}
		if (hardPurchase != null)
		{
			hardPurchase.SetActive(!ConfigurationManager.Instance.configuration.fuelAvailable);
		}

		if (priceText != null)
		{
			priceText.text = ShopManager.instance.GetPrice(purchaseType);
		}

		if (priceText2 != null)
		{
			priceText2.text = ShopManager.instance.GetPrice(ShopManager.PurchaseType.Hard2);
		}

		// Every showing starts in the "no video" state; checkInetStuff later enables the video
		// controls once a rewarded video is ready.
		additionalMoney = 0;
		videoButton.SetActive(false);
		reviveButton.SetActive(false);
		reviveNotActive.SetActive(true);
		noVideoText.text = "NO VIDEO AVAILABLE";
		noVideoText.gameObject.SetActive(true);


		// After a revive only what the run added since the last results is counted.
		Global.AddToScore("distanceTravelled", GameController.instance.distanceTravelled / 1000f - addedDistance);
		Global.AddToScore("nearMisses", GameController.instance.playerObj.overTaked - addedNearMisses);
		Global.AddToScore("crashesTotal", GameController.instance.crashes - addedCrashes);
		// Stores the current totals so the next showing adds only the new part. For example, 3.2
		// km already added and 5.0 km now adds 1.8.
		addedDistance = GameController.instance.distanceTravelled / 1000f;
		addedNearMisses = GameController.instance.playerObj.overTaked;
		addedCrashes = GameController.instance.crashes;
		Global.UpdateScore("maxSpeed", GameController.instance.playerObj.maxSpeedInGame);

		// Each endless mode keeps its own PlayerPrefs best score, and the badge appears only when
		// that value is beaten. The leaderboard receives the score whenever the player is logged
		// in, even without a new best.
		if (!Global.isStoryMode)
		{
			if (Global.playModeType == Global.PlayModeType.one_line)
			{
				if (GameController.instance.score > PlayerPrefs.GetInt("scoreOneWay", 0))
				{
					PlayerPrefs.SetInt("scoreOneWay", (int)GameController.instance.score);
					highScore.SetActive(true);
				}

				if (GPSManager.instance.IsLoggedIn())
				{
					GPSManager.instance.SetLeaderboard(GPSManager.LeaderboardType.OneWay, (int) GameController.instance.score);
				}
			}
			else if (Global.playModeType == Global.PlayModeType.two_line)
			{
				if (GameController.instance.score > PlayerPrefs.GetInt("scoreTwoWay", 0))
				{
					PlayerPrefs.SetInt("scoreTwoWay", (int)GameController.instance.score);
					highScore.SetActive(true);
				}

				if (GPSManager.instance.IsLoggedIn())
				{
					GPSManager.instance.SetLeaderboard(GPSManager.LeaderboardType.TwoWay, (int) GameController.instance.score);
				}
			}
			else if (Global.playModeType == Global.PlayModeType.time_challenge)
			{
				if (GameController.instance.score > PlayerPrefs.GetInt("scoreTime", 0))
				{
					PlayerPrefs.SetInt("scoreTime", (int)GameController.instance.score);
					highScore.SetActive(true);
				}

				if (GPSManager.instance.IsLoggedIn())
				{
					GPSManager.instance.SetLeaderboard(GPSManager.LeaderboardType.Time, (int) GameController.instance.score);
				}
			}
		}



		// Each achievement chain cascades, so reaching a tier also sets every lower tier in the
		// same chain. For example, a max speed of 190 sets Speed185, Speed166, Speed120 and
		// Speed101. Free mode and daily race report none.
		if (GPSManager.instance.IsLoggedIn() && Global.playModeType != Global.PlayModeType.free_mode && Global.playModeType != Global.PlayModeType.daily_race)
		{
			if (GameController.instance.playerObj.maxSpeedInGame >= 205f)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed205);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed185);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed166);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed120);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
			}
			else if (GameController.instance.playerObj.maxSpeedInGame >= 185f)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed185);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed166);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed120);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
			}
			else if (GameController.instance.playerObj.maxSpeedInGame >= 166f)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed166);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed120);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
			}
			else if (GameController.instance.playerObj.maxSpeedInGame >= 120f)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed120);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
			}
			else if (GameController.instance.playerObj.maxSpeedInGame >= 101f)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
			}

			if (GameController.instance.playerObj.overTaked >= 60)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes60);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes40);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes20);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5);
			}
			else if (GameController.instance.playerObj.overTaked >= 40)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes40);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes20);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5);
			}
			else if (GameController.instance.playerObj.overTaked >= 20)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes20);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5);
			}
			else if (GameController.instance.playerObj.overTaked >= 5)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5);
			}

			// A score of 60000, for instance, falls in the 55000 branch and sets Points55,
			// Points25 and Points10.
			if (GameController.instance.score >= 1000000)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points1000);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points500);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points250);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points150);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
			}
			else if (GameController.instance.score >= 500000)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points500);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points250);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points150);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
			}
			else if (GameController.instance.score >= 250000)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points250);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points150);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
			}
			else if (GameController.instance.score >= 150000)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points150);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
			}
			else if (GameController.instance.score >= 80000)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
			}
			else if (GameController.instance.score >= 55000)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
			}
			else if (GameController.instance.score >= 25000)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
			}
			else if (GameController.instance.score >= 10000)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
			}

			// These three chains count overtakes made above speed thresholds; each higher count
			// also sets the lower achievement of its pair.
			if (GameController.instance.playerObj.overTakedOver130 >= 35)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes15Speed130);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes35Speed130);
			}
			else if (GameController.instance.playerObj.overTakedOver130 >= 15)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes15Speed130);
			}

			if (GameController.instance.playerObj.overTakedOver170 >= 25)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes25Speed170);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes10Speed170);
			}
			else if (GameController.instance.playerObj.overTakedOver170 >= 10)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes10Speed170);
			}

			if (GameController.instance.playerObj.overTakedOver205 >= 30)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes30Speed205);
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5Speed205);
			}
			else if (GameController.instance.playerObj.overTakedOver205 >= 5)
			{
				GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5Speed205);
			}
		}

		scoreText.text = ((int)GameController.instance.score).ToString();
		overallDistance.text = GameController.instance.distanceTravelled + " m";
		over100.text = GameInterface.ChangeFloat(GameController.instance.over100Time, 2) + " s";
		overtakes.text = GameController.instance.playerObj.overTaked.ToString();
		wrongWay.text = GameInterface.ChangeFloat(GameController.instance.oppositeDirectionTime, 2) + " s";
		// In story mode the statistic rows are rearranged and mission rows are added below them.
		// Positions start at the overtakes row and step 70 units down per row.
		if (Global.isStoryMode)
		{

			Vector3 missionPosition = overtakes.transform.parent.position;
			Vector3 missionDelta = new Vector3(0, -70, 0);
			bool overtakesUsed = false;
			bool wrongWayUsed = false;
			foreach (StageMission mission in StageController.Current.AvailableMissions)
			{
				if (mission.Type == StageMission.MissionType.OVERTAKE)
				{
					overtakesUsed = true;
				}
				else if (mission.Type == StageMission.MissionType.WRONG_WAY)
				{
					wrongWayUsed = true;
				}
			}
			// Trace: if an overtake mission exists, that row is hidden and the position moves down
			// once, otherwise twice. In two-way mode without a wrong-way mission, the wrong-way
			// row takes the next slot. Mission rows then continue from there.
			if (overtakesUsed)
			{
				overtakes.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				missionPosition += missionDelta;
			}
			missionPosition += missionDelta;
			if (Global.playModeType == Global.PlayModeType.two_line)
			{
				if (wrongWayUsed)
				{
					wrongWay.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					wrongWay.transform.parent.gameObject.SetActive(true);
					wrongWay.transform.parent.position = missionPosition;
					missionPosition += missionDelta;
				}
			}

			int index = 0;
			// Each mission gets a fresh MissionUI clone, parented under the grandparent of the
			// oneWheel label. Its sprite is picked by the mission type's integer value, so
			// missionSprites must have an entry for every type used.
			foreach (StageMission mission in StageController.Current.AvailableMissions) {
                var missionUI = Instantiate(_Mission);
                missionUI.transform.SetParent(oneWheel.transform.parent.parent);
                missionUI.transform.position = missionPosition;
				missionPosition += missionDelta;
				missionUI.Set(mission.MissionName.Replace(Environment.NewLine, " ").ToUpper(), mission.Condition, mission.Progress, stageMissions.missionSprites[(int)mission.Type]);
				missionUI.gameObject.SetActive(true);
				++index;
            }

		}

		// Shows the balance before this run's cash is credited below; Update refreshes it when
		// counting ends.
		int balance = (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
		moneyText.text = balance.ToString();

		// Distance cash is (distance minus one-wheel distance) divided by the stage's
		// CashDistance, truncated to an int. For example, 5300 m minus 300 m at 100 per cash gives
		// 50; with a previous count of 30, the session gets 20.
		sessionDistanceMoney = (int)((GameController.instance.distanceTravelled - OneWheelDrivingButton.s_DistanceTravelled) / TSVManager.instance.CashDistance(StageController.s_currentStageID)) - overallDistanceMoneyCount;
		overallDistanceMoneyCount = (int)((GameController.instance.distanceTravelled - OneWheelDrivingButton.s_DistanceTravelled) / TSVManager.instance.CashDistance(StageController.s_currentStageID));

		// Rate = stage rate + car bonus - 1. A stage rate of 2 and a car bonus of 1.5 give 2.5, so
		// 10 overtakes earn 25. The speeding and wrong-way categories below follow the same
		// pattern.
		float cashMultiplier = TSVManager.instance.CashNearMiss(StageController.s_currentStageID) + GarageController.CurrentCarInfo.nearMissBonus - 1f;
		sessionOvertakesMoney = (int)(GameController.instance.playerObj.overTaked * (cashMultiplier)) - overtakesMoneyCount;
		overtakesMoneyCount = (int)(GameController.instance.playerObj.overTaked * (cashMultiplier));

		cashMultiplier = TSVManager.instance.CashFast(StageController.s_currentStageID) + GarageController.CurrentCarInfo.speedingBonus - 1f;
		sessionOver100Money = (int)(GameController.instance.over100Time * (cashMultiplier)) - over100MoneyCount;
		over100MoneyCount = (int)(GameController.instance.over100Time * (cashMultiplier));

		cashMultiplier = TSVManager.instance.CashWrongWay(StageController.s_currentStageID) + GarageController.CurrentCarInfo.wrongWayBonus - 1f;
		sessionWrongWayMoney = (int)(GameController.instance.oppositeDirectionTime * (cashMultiplier)) - wrongWayMoneyCount;
		wrongWayMoneyCount = (int)(GameController.instance.oppositeDirectionTime * (cashMultiplier));

		// The session total is what gets credited now; totalMoneyCount is the whole-run total used
		// for the counting animation and for doubling rewards.
		sessionTotalMoney = sessionDistanceMoney + sessionOvertakesMoney + sessionOver100Money + sessionOneWheelMoney + sessionWrongWayMoney;
		totalMoneyCount = overallDistanceMoneyCount + overtakesMoneyCount + over100MoneyCount + oneWheelMoneyCount + wrongWayMoneyCount;

		// Only the endless modes credit here, doubled when either double-cash purchase flag is
		// set. Doubling also scales both totals so the animation and offers match what was
		// credited.
		if (!Global.isStoryMode)
		{
			int money = sessionTotalMoney;

			if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
			{
				money *= 2;
				totalMoneyCount *= 2;
				sessionTotalMoney *= 2;
			}

			ShopManager.instance.CreditBalance(money, ShopManager.CurrencyType.soft);
		}

		LogToFile();
		UpdateDoubleMoney();

		if (!Global.isStoryMode)
		{
			wrongWayPanel.SetActive(Global.playModeType == Global.PlayModeType.two_line);
		}

		scorePhase = ScorePhase.overallDistance;
		// Counting starts now; the connectivity and video check first runs after 0.1 s and then
		// every 5 s until it cancels itself.
		InvokeRepeating("checkInetStuff", 0.1f, 5.0f);
	}

	/// <summary>
	/// The coroutine is stopped by its string name, which works only because OnEnable started it by
	/// the same name.
	/// </summary>
	void OnDisable()
	{
		GasTimerStop();

		StopCoroutine("TryShowingSlider");
	}

    /// <summary>
    /// Stacks mission rows under the template's parent, spaced 70 units apart. With 3 missions the
    /// local y values are -140, -70 and 0, so the first mission sits lowest.
    /// </summary>
    void ShowMissions() {
        int missionsNum = StageController.Current.AvailableMissions.Length;
		int index = 0;
        foreach (StageMission mission in StageController.Current.AvailableMissions) {
            MissionUI missionUI = Instantiate(_Mission);
            missionUI.transform.SetParent(_Mission.transform.parent);
            missionUI.transform.localPosition = new Vector3(0, -70 * (missionsNum - index - 1), 0);
            missionUI.Set(mission.MissionName.Replace(Environment.NewLine, " ").ToUpper(), mission.Condition, mission.Progress, stageMissions.missionSprites[(int)mission.Type]);
            missionUI.gameObject.SetActive(true);
			++index;
        }
	}
    /// <summary>
    /// Appends one block per showing to the Logger, with the session cash rather than the whole-run
    /// cash.
    /// </summary>
    void LogToFile() {
		string data = String.Format("Car ID = {0}\nDistance = {1}\nDifficulty = {2}\nTime = {3}\nCash = {4}\nPoints = {5}\nNear Misses = {6}\n----------------------\n", 
			PlayerCarControl.carID, GameController.instance.distanceTravelled.ToString("F2"),
			TSVManager.Difficulty.CurrentDifficulty, Logger.Instance.RaceDuration, sessionTotalMoney, GameController.instance.score.ToString("N0"), GameController.instance.playerObj.overTaked.ToString("N0"));
		
		Logger.Instance.Log(data);

	}

	/// <summary>
	/// Labels the purchase offer to match purchaseType. Owning both items, or the combined product,
	/// shows the overlay and sets doubleCashBought, which makes BuyDoubleMoney return early. The
	/// video offer shows twice the run total.
	/// </summary>
	private void UpdateDoubleMoney()
	{
		doubleMoney.text = "DOUBLE CASH FOREVER\n+ NO ADS";

		if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 && PlayerPrefs.GetInt("noAds", 0) == 0)
		{
			doubleMoney.text = "NO ADS FOREVER";
		}

		else if (PlayerPrefs.GetInt("doubleMoney", 0) == 0 && PlayerPrefs.GetInt("noAds", 0) == 1)
		{
			doubleMoney.text = "DOUBLE CASH FOREVER";
		}
		else if ((PlayerPrefs.GetInt("doubleMoney", 0) == 1 && PlayerPrefs.GetInt("noAds", 0) == 1) || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
		{
			blendDoubleCashNoAds.SetActive(true);
			doubleCashBought = true;
		}

        if (!Global.isStoryMode)
        {
            doubleVideoText.text = (totalMoneyCount * 2).ToString("N0");
        }
	}

	/// <summary>
	/// In story mode the money argument is ignored and StageSummary handles the doubling. Otherwise
	/// this starts a 16-frame animation that Update drives; additional adds the amount to
	/// additionalMoney when it ends.
	/// </summary>
	private void AddTotalMoney(int money, bool additional = false)
	{
        if (Global.isStoryMode) {
            FindObjectOfType<StageSummary>().DoubleMoney();
        }
        else {
            addingMoney = true;
            addingFrameCount = 16;
            moneyCount = money;
            addedMoney = 0;
            additionalMoneyCounting = additional;
        }
	}

	/// <summary>
	/// Registered as ShopManager's success callback by Buy. It adds a second copy of the whole-run
	/// total, credited when the animation finishes.
	/// </summary>
	private void OnPurchaseSuccesed()
	{
		creditMoneyBalance = true;
		AddTotalMoney(totalMoneyCount);
		UpdateDoubleMoney();
		
		coinTop.StartAnimation();
		SoundManager.instance.PlayCoin2Sound();
	}

	/// <summary>
	/// Resets every counter to zero and restarts at the distance phase, with speed set so that
	/// phase lasts time/4 seconds.
	/// </summary>
	public void StartCounting()
	{
		scorePhase = ScorePhase.overallDistance;
		overallDistanceCurr = 0;
		overtakesCurr = 0;
		over100Curr = 0;
		oneWheelCurr = 0;
		wrongWayCurr = 0;
		totalMoneyCurr = 0;
		speed = overallDistanceMoneyCount/(time / 4);
	}

	/// <summary>
	/// Repeats until a rewarded video is ready, then cancels itself, leaving the buttons in their
	/// ready state. afterWatch restarts it after a video.
	/// </summary>
	private  void checkInetStuff()
	{
		bool inet = Application.internetReachability != NetworkReachability.NotReachable;
		
		if (!inet)
		{
			videoButton.SetActive(false);
			reviveButton.SetActive(false);
			doubleButton.SetActive(false);
			reviveNotActive.SetActive(true);
			doubleNotActive.SetActive(true);
			noVideoText.text = "NO INTERNET";
			noVideoText.gameObject.SetActive(true);
			purchaseText.gameObject.SetActive(true);
		}
		else
		{
			purchaseText.gameObject.SetActive(false);
			if (!AdManager.IsRewardedVideoReady())
			{
				// Once a double-cash video has been watched, the video and double buttons are left
				// as they are.
				if (!doubleWatchActivated)
				{
					videoButton.SetActive(false);
					noVideoText.text = "NO VIDEO AVAILABLE";
					noVideoText.gameObject.SetActive(true);
				}
				reviveButton.SetActive(false);

				reviveNotActive.SetActive(true);
				doubleButton.SetActive(false);
				doubleNotActive.SetActive(true);
			}
			else
			{
				CancelInvoke("checkInetStuff");
				if (!doubleWatchActivated)
				{
					doubleButton.SetActive(true);
					doubleNotActive.SetActive(false);
				}
				// Revive is offered only while ReviveWindow allows it, and never in time
				// challenge.
				if (ReviveWindow.s_CanRevive && Global.playModeType != Global.PlayModeType.time_challenge)
				{
					reviveButton.SetActive(true);
					reviveNotActive.SetActive(false);
				}
				noVideoText.gameObject.SetActive(false);
			}
            ShowFreePremiumSlider();
		}
	}

	// Update is called once per frame
	void Update () {
		// Escape leaves to the garage only after counting has finished and while no loading window
		// is visible.
		if (scorePhase == ScorePhase.none && Input.GetKeyDown(KeyCode.Escape) && !GameInterface.instance.loadingWindow.activeSelf)
		{
			Garage();
		}
		if (addingMoney)
		{
			// Adds 1/16 of the amount per frame. For example, 400 adds 25 per frame and finishes
			// on the 16th frame; an amount of 0 finishes on the first frame.
			addedMoney += moneyCount / (float) addingFrameCount;
			if (addedMoney >= moneyCount)
			{
				addedMoney = moneyCount;
				addingMoney = false;
				if (additionalMoneyCounting)
				{
					additionalMoney += moneyCount;
				}
				// The balance is credited once, at the end. The automatic doubling pass in the
				// totalMoney phase leaves this flag false because OnEnable already credited the
				// doubled cash.
				if (creditMoneyBalance)
				{
					ShopManager.instance.CreditBalance(moneyCount, ShopManager.CurrencyType.soft);
					creditMoneyBalance = false;
				}
				moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
				addedMoney = 0;
			}
			// Shows the gain since Awake, so repeated credits from videos or purchases accumulate
			// in this label.
			endMoney.text = ((int) ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) - startMoneyBalance).ToString();
		}

		if (scorePhase == ScorePhase.overallDistance)
		{
			// Every phase follows the same pattern. Count up by speed × frame time, clamp to the
			// target, then switch to the next phase with a speed for time/4 seconds. A zero target
			// finishes its phase on the first frame.
			overallDistanceCurr += Time.deltaTime * speed;

			if (overallDistanceCurr >= overallDistanceMoneyCount)
			{
				overallDistanceCurr = overallDistanceMoneyCount;
				scorePhase = ScorePhase.overtakes;
				speed = overtakesMoneyCount / (time / 4);
			}
			overallDistanceMoney.text = ((int) overallDistanceCurr).ToString();
		}
		else if (scorePhase == ScorePhase.overtakes)
		{
			overtakesCurr += Time.deltaTime * speed;

			if (overtakesCurr >= overtakesMoneyCount)
			{
				overtakesCurr = overtakesMoneyCount;
				scorePhase = ScorePhase.over100;
				speed = over100MoneyCount / (time / 4);
			}
			overtakesMoney.text = ((int)overtakesCurr).ToString();
		}
		else if (scorePhase == ScorePhase.over100)
		{
			over100Curr += Time.deltaTime * speed;
			if (over100Curr >= over100MoneyCount)
			{
				over100Curr = over100MoneyCount;
				scorePhase = ScorePhase.oneWheel;
				speed = oneWheelMoneyCount / (time / 4);
			}
			over100Money.text = ((int)over100Curr).ToString();
		}
		else if (scorePhase == ScorePhase.oneWheel)
		{
			oneWheelCurr += Time.deltaTime * speed;
			if (oneWheelCurr >= oneWheelMoneyCount)
			{
				oneWheelCurr = oneWheelMoneyCount;
				scorePhase = ScorePhase.wrongWay;
				speed = wrongWayMoneyCount / (time / 4);
			}
			oneWheelMoney.text = oneWheelMoneyCount.ToString();
		}
		else if (scorePhase == ScorePhase.wrongWay)
		{
			wrongWayCurr += Time.deltaTime * speed;
			if (wrongWayCurr >= wrongWayMoneyCount)
			{
				wrongWayCurr = wrongWayMoneyCount;
				scorePhase = ScorePhase.totalMoney;
				// The total counts for exactly the coin sound's length. For example, 600 over a 2
				// s sound gives 300 per second.
				speed = totalMoneyCount/SoundManager.instance.GetCoinSoundLength();
				SoundManager.instance.PlayCoinSound();
			}
			wrongWayMoney.text = ((int)wrongWayCurr).ToString();
		}
		else if (scorePhase == ScorePhase.totalMoney)
		{
			totalMoneyCurr += Time.deltaTime * speed;
			if (totalMoneyCurr >= totalMoneyCount)
			{
				totalMoneyCurr = totalMoneyCount;
				moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
				scorePhase = ScorePhase.none;
				endMoney.text = totalMoneyCount.ToString();
				// When cash is doubled by a purchase flag or a watched video, a second
				// display-only pass animates the session total.
				if (PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1 || PlayerPrefs.GetInt("doubleMoney", 0) == 1 || doubleCash)
				{
					AddTotalMoney(sessionTotalMoney);
					coinTop.StartAnimation();
					SoundManager.instance.PlayCoin2Sound();
				}
			}
		}
		else if (scorePhase == ScorePhase.breakCounting)
		{
			overallDistanceMoney.text = overallDistanceMoneyCount.ToString();
			overtakesMoney.text = overtakesMoneyCount.ToString();
			over100Money.text = over100MoneyCount.ToString();
			wrongWayMoney.text = wrongWayMoneyCount.ToString();
			oneWheelMoney.text = oneWheelMoneyCount.ToString();
			scorePhase = ScorePhase.none;
			if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1 || doubleCash)
			{
				AddTotalMoney(totalMoneyCount);
				coinTop.StartAnimation();
				SoundManager.instance.PlayCoin2Sound();
			}
		}
	}

	/// <summary>
	/// Interrupts any counting, allows the rater only outside the menu tutorial, and enables the
	/// in-game ad only when the rater did not show. It then runs the given exit action.
	/// </summary>
	public void GoToMenu(Action FirstMenu)
	{
		if (scorePhase != ScorePhase.none)
		{
			scorePhase = ScorePhase.breakCounting;
		}

		if (PlayerPrefs.GetInt("MenuTutorialProgress", 0) == 1)
		{
			Global.canShowRater = false;
		}
		else
		{
			Global.canShowRater = true;
		}

		Global.showInGameAd = !RaterManager.instance.TryShowing();
		FirstMenu();
	}

	/// <summary>
	/// StageSelect and Garage both exit through GarageEnd and differ only in the Global flag they
	/// set. Each first advances to the next stage after a story win below stage 59.
	/// </summary>
	public void StageSelect()
	{
		Global.StageSelectFirst = true;
		if (GameController.instance.StageWon && Global.isStoryMode && StageController.s_currentStageID < 59)
		{
			StageController.CreateNextStageFromCurrent();
		}
		GoToMenu(GarageEnd);
	}
	public void Garage()
	{
		Global.garageFirst = true;
		if (GameController.instance.StageWon && Global.isStoryMode && StageController.s_currentStageID < 59)
		{
			StageController.CreateNextStageFromCurrent();
		}
		GoToMenu(GarageEnd);
	}

	/// <summary>
	/// Clears the GPS cache and loads the loader scene asynchronously with MainMenu as its target.
	/// </summary>
	private void GarageEnd()
	{
		GPSManager.instance.ResetCache();

		Global.sceneToLoad = "MainMenu";
		Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");
	}

	/// <summary>
	/// If counting is still running, it switches to breakCounting and waits 0.5 s so Update can
	/// snap the values first; otherwise the action runs at once. The action is called by name
	/// through Invoke, so renaming a target method breaks the call without a compile error.
	/// </summary>
	private void InvokeAfterCounting(string action)
	{
		float time = 0;
		if (scorePhase != ScorePhase.none)
		{
			scorePhase = ScorePhase.breakCounting;
			time = 0.5f;
		}
		Invoke(action, time);
	}

	private void Restart()
	{
		InvokeAfterCounting("RestartGame");
	}

	private void RestartGame()
	{
		GameInterface.instance.Restart();
	}

	private void OpenNextStage()
	{
		InvokeAfterCounting("NextStage");
	}

	/// <summary>
	/// By the time NextStage runs, counting is idle, so Restart reaches RestartGame immediately.
	/// </summary>
	private void NextStage()
	{
		StageController.CreateNextStageFromCurrent();
		Restart();
	}

	/// <summary>
	/// doubleCashBought is set by UpdateDoubleMoney when everything on offer is already owned.
	/// </summary>
	private void BuyDoubleMoney()
	{
		if (doubleCashBought)
		{
			return;
		}
		InvokeAfterCounting("Buy");
	}
	private void BuyHardMoney()
	{
		InvokeAfterCounting("Buy2");
	}

	/// <summary>
	/// The success callback is assigned before Buy starts, so a purchase that completes immediately
	/// still credits the cash.
	/// </summary>
	private void Buy()
	{
		ShopManager.instance.succesAction = OnPurchaseSuccesed;
		ShopManager.instance.Buy(purchaseType);
	}
	private void Buy2()
	{
		ShopManager.instance.succesAction = AddHardMoney;
		ShopManager.instance.Buy(ShopManager.PurchaseType.Hard2);
	}

	/// <summary>
	/// The Hard2 purchase credits a fixed 1000 hard currency.
	/// </summary>
	private void AddHardMoney()
	{
		ShopManager.instance.CreditBalance(1000, ShopManager.CurrencyType.hard);
	}

	/// <summary>
	/// Hides the premium slider and clears doubleWatchActivated so the check routine controls the
	/// double button again; Watch then runs after counting.
	/// </summary>
	private void WatchDoubleMoney()
	{
        sliderAdPremium.GetComponent<SliderAdPremium>().SlideOutImmediately();
		InvokeAfterCounting("Watch");
		doubleWatchActivated = false;
		Global.isNotShowingAdsRewardPopup = true;
	}

	private void ShareScore()
	{
		InvokeAfterCounting("Share");
	}

	private void Share()
	{
		GameServices.Share(string.Format("{0} {1}", Lang.instance.score, ((int)GameController.instance.score).ToString("N0")));
	}

	private void GoToGarage()
	{
		GameInterface.instance.OpenGarage();
	}

	private void OpenShop()
	{
		InvokeAfterCounting("GoToShop");
	}
	private void OpenShopGas()
	{
		InvokeAfterCounting("GoToShopGas");
	}

	private void GoToShop()
	{
		GameInterface.instance.OpenShop();
	}
	private void GoToShopGas()
	{
		GameInterface.instance.OpenShopGas();
	}


	private void Revive()
	{
        sliderAdPremium.GetComponent<SliderAdPremium>().SlideOutImmediately();
		GameInterface.instance.reviveWindow.VideoRevive();
		Global.isNotShowingAdsRewardPopup = true;
	}

	/// <summary>
	/// Subscribes afterWatch before showing the video. If no video is ready, nothing happens and no
	/// handler is left subscribed.
	/// </summary>
	private void Watch()
	{
		if (AdManager.IsRewardedVideoReady())
		{
			AdManager.RewardedVideoShownEvent += afterWatch;
			AdManager.ShowRewardedVideo();
		}
	}

	/// <summary>
	/// Unsubscribes first, so later videos, such as the one started by AdSliderClicked, do not
	/// double the cash again. It adds the stage's move-forward amount to the ad counter, credits
	/// another whole-run total, marks the double as used and restarts the button check.
	/// </summary>
	private void afterWatch()
	{
		AdManager.RewardedVideoShownEvent -= afterWatch;

		ShowResultsOrVideo.s_ShowAdGamplayCount += TSVManager.instance.IngameMoveForward;
        creditMoneyBalance = true;
        s_IsAfterVideo = true;
		AddTotalMoney(totalMoneyCount);
		doubleCash = true;
		doubleWatchActivated = true;
		InvokeRepeating("checkInetStuff", 0.1f, 5.0f);
		coinMiddle.StartAnimation();
		SoundManager.instance.PlayCoin2Sound();
	}

	/// <summary>
	/// With enough hard currency, this asks for confirmation and then calls RefillGas. Otherwise it
	/// shows the shortfall; for example, a cost of 50 with 30 owned shows 20.
	/// </summary>
	private void TryRefillGas()
	{
		if (Global.CurrentFuel < Global.MaxGasSize)
		{
			int capacity = PlayerPrefs.GetInt("fuelCapacity", 0);

			int cost = TSVManager.instance.GasHardCost(capacity);

			if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= cost)
			{
				GameInterface.instance.ShowBuyPopup("Do you want to refill your gas?", cost, RefillGas, ShopManager.CurrencyType.hard);
			}
			else
			{
				int hardMoneyFailed = cost - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
				GameInterface.instance.ShowBuyHardPopup(hardMoneyFailed, ShopManager.CurrencyType.hard);
			}
		}
	}

	/// <summary>
	/// Recomputes the cost rather than trusting the popup, and fills the fuel only if the debit
	/// succeeds.
	/// </summary>
	private void RefillGas()
	{
		int capacity = PlayerPrefs.GetInt("fuelCapacity", 0);
		int cost = TSVManager.instance.GasHardCost(capacity);

		if (ShopManager.instance.DebitBalance(cost, ShopManager.CurrencyType.hard))
		{
			Global.SetFuelToFull();
			GameInterface.instance.UpdateMoney();
			UpdateRefillPrice();
		}
	}

	private void UpdateRefillPrice()
	{
		RefillPriceText.text = TSVManager.instance.GasHardCost(PlayerPrefs.GetInt("fuelCapacity", 0)).ToString();
	}

	/// <summary>
	/// Unlimited mode has no timer. Otherwise RefillTimer runs immediately and then every second
	/// while fuel is below the maximum.
	/// </summary>
	private void GasTimerStart()
	{
		if (Global.isUnlimited)
		{
			return;
		}

		if (Global.CurrentFuel < Global.MaxGasSize)
		{

			gasSlider.SlideOut(1.0f);
			InvokeRepeating("RefillTimer", 0, 1.0f);
		}
	}

	/// <summary>
	/// When fuel is full, clearing the timestamp makes the next regeneration start timing from its
	/// first tick.
	/// </summary>
	public void GasTimerStop()
	{
		CancelInvoke("RefillTimer");
		if (Global.CurrentFuel >= Global.MaxGasSize)
		{
			PlayerPrefs.SetString("lastRefillTime", string.Empty);
			gasSlider.SlideIn(1.0f);
		}
	}

	/// <summary>
	/// On the first tick with no timestamp, it only records the current time. Later ticks either
	/// grant fuel for each whole interval elapsed or show a countdown to the next one.
	/// </summary>
	private void RefillTimer()
	{
		DateTime currentTime = DateTime.Now;
		string tempTime = PlayerPrefs.GetString("lastRefillTime", string.Empty);
		if (tempTime != string.Empty)
		{
			DateTime lastTime;
			// If parsing fails, lastTime stays DateTime.MinValue, the elapsed span becomes very
			// large and the refill branch runs.
			DateTime.TryParse(tempTime, out lastTime);
			TimeSpan ts = currentTime.Subtract(lastTime);
			int regenGas = TSVManager.instance.GasTimeRegen(0);
			if (currentTime > lastTime && ts >= new TimeSpan(0, 0, regenGas, 0))
			{
				bool maxLevel = PlayerPrefs.GetInt("fuelCapacity", 0) >= TSVManager.instance.GasUpdateCount;
				int times;
				if (maxLevel)
				{
					// At or beyond the last capacity level, the table index is clamped to
					// GasUpdateCount - 1. For example, 25 minutes at a 10-minute interval gives
					// times = 2, and SetFuel then receives GasRegen × 2.
					times = (int)ts.TotalMinutes / TSVManager.instance.GasTimeRegen(TSVManager.instance.GasUpdateCount - 1);
				}
				else
				{
					times = (int)ts.TotalMinutes / TSVManager.instance.GasTimeRegen(PlayerPrefs.GetInt("fuelCapacity", 0));
				}
				// The timestamp resets to now, so minutes beyond the last whole interval are not
				// carried over.
				PlayerPrefs.SetString("lastRefillTime", currentTime.ToString());
				if (maxLevel)
				{
					Global.SetFuel(TSVManager.instance.GasRegen(PlayerPrefs.GetInt("fuelCapacity") - 1) * times);	
				}
				else
				{
					Global.SetFuel(TSVManager.instance.GasRegen(PlayerPrefs.GetInt("fuelCapacity", 0)) * times);
				}

				currencyPanel.UpdateFuel();
			}
			else
			{
				// Seconds left are the interval minus one minus the elapsed seconds, split into
				// minutes and seconds and padded to two digits each. For example, 10 minutes with
				// 125 s elapsed gives 474 s, shown as 07:54.
				int totalSecRemain = regenGas * 60 - 1 -  (int)ts.TotalSeconds;
				int min = totalSecRemain / 60;
				int sec = totalSecRemain % 60;
				string time;
				if (min < 10 && sec < 10)
				{
					time = "0" + min.ToString() + ":0" + sec.ToString();
				}
				else if (min < 10)
				{
					time = "0" + min.ToString() + ":" + sec.ToString();
				}
				else if (sec < 10)
				{
					time = min.ToString() + ":0" + sec.ToString();
				}
				else
				{
					time = min.ToString() + ":" + sec.ToString();
				}
				gasTimerText.text = time;

				// When the countdown reaches zero, the timer restarts through GasTimerStart, which
				// also stops if fuel is now full.
				if (totalSecRemain <= 0)
				{
					CancelInvoke("RefillTimer");
					GasTimerStart();
				}
			}
		}
		else
		{
			PlayerPrefs.SetString("lastRefillTime", currentTime.ToString());
		}
	}
	
	
  /// <summary>
  /// Re-evaluates the premium slider every second while the window is enabled.
  /// </summary>
  private IEnumerator TryShowingSlider() {
    while (true) {
      ShowFreePremiumSlider();
      yield return new WaitForSeconds(1f);
    }
    
  }

  /// <summary>
  /// Shows a rewarded video without subscribing afterWatch, so this path does not double the run
  /// cash.
  /// </summary>
  private void AdSliderClicked()
  {
    if (AdManager.IsRewardedVideoReady())
    {
      AdManager.ShowRewardedVideo();
      sliderAdPremium.GetComponent<SliderAdPremium>().SlideOutImmediately();
    }
  } 
  /// <summary>
  /// Does nothing while no rewarded video is ready. Unlimited mode always offers hard currency.
  /// Otherwise gas is offered if BonusGas is non-zero for the current fuel, else hard currency if
  /// BonusHard is non-zero. ShowAdSliderGasOrHard records the choice: 0 for gas, 1 for hard. If
  /// both bonuses are zero, the slider is activated without sliding in.
  /// </summary>
  public void ShowFreePremiumSlider()
	{
		if (!AdManager.IsRewardedVideoReady())
		{
			return;
		}


		sliderAdPremium.SetActive(true);
		if (Global.isUnlimited)
  {
    sliderAdPremium.GetComponent<SliderAdPremium>().gas.SetActive(false);
    sliderAdPremium.GetComponent<SliderAdPremium>().hard.SetActive(true);
    sliderAdPremium.GetComponent<SliderAdPremium>().SlideIn(1f);
    Global.ShowAdSliderGasOrHard = 1;
      return;
		}
		if (TSVManager.instance.BonusGas(Global.CurrentFuel) != 0)
		{
			sliderAdPremium.SetActive(true);
			sliderAdPremium.GetComponent<SliderAdPremium>().hard.SetActive(false);
			sliderAdPremium.GetComponent<SliderAdPremium>().gas.SetActive(true);
			sliderAdPremium.GetComponent<SliderAdPremium>().SlideIn(1.0f);
			Global.ShowAdSliderGasOrHard = 0;
		}
		else if (TSVManager.instance.BonusHard(Global.CurrentFuel) != 0)
		{
			sliderAdPremium.GetComponent<SliderAdPremium>().gas.SetActive(false);
			sliderAdPremium.GetComponent<SliderAdPremium>().hard.SetActive(true);
			sliderAdPremium.GetComponent<SliderAdPremium>().SlideIn(1.0f);
      Global.ShowAdSliderGasOrHard = 1;
    }
	}

  /// <summary>
  /// Hides the premium slider and disables the revive and double buttons, showing their inactive
  /// placeholders.
  /// </summary>
  private void HideButtons()
  {
    sliderAdPremium.GetComponent<SliderAdPremium>().SlideOutImmediately();
    reviveButton.SetActive(false);
    reviveNotActive.SetActive(true);

    doubleButton.SetActive(false);
    doubleNotActive.SetActive(true);
  }
}
