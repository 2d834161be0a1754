/*
 * Shows a timed starter-pack offer and handles its purchase. When enabled it waits for the pack
 * list, takes an available pack unless one was already dismissed this session, fills in the
 * labels, slides in and runs a countdown to the pack's hide date. Buying goes through Unibill and
 * subscribes to its events for that single attempt. On success it grants the car, bonuses, flags
 * and currency, then hides. The current pack lives in the static _Pack, which all instances share.
 */
using UnityEngine;
using System.Collections;
using Unibill;

public class StarterPack : MonoBehaviour 
{	
	[SerializeField] private TextMesh _Timer;
	[SerializeField] private SpriteRenderer _CarImage;
	[SerializeField] private GameObject _SpeedingBonus;
	[SerializeField] private GameObject _NearMissBonus;
	[SerializeField] private GameObject _WrongWayBonus;
	[SerializeField] private GameObject _ExtraLife;
	[SerializeField] private TextMesh _LivesAmount;
	[SerializeField] private GameObject _NoAds;
	[SerializeField] private GameObject _DoubleCash;
	[SerializeField] private GameObject _ExtraCash;
	[SerializeField] private TextMesh _CashAmount;
	[SerializeField] private TextMesh _CashAmountHard;
	[SerializeField] private TextMesh _Price;
	[SerializeField] private TextMesh _Gas;
    public GameObject gasBonusGroup;

	/// <summary>
	/// Cleared in Awake and set by Hide. While it is true, Check keeps whatever _Pack holds instead
	/// of fetching a new pack.
	/// </summary>
	public static bool StarterPackShownThisGameplay = false;
	
	/// <summary>
	/// Null means there is no active offer. That ends the CountDown loop and makes TryBuying do
	/// nothing.
	/// </summary>
	private static TSVManager.StarterPack _Pack = null;
	private static System.TimeSpan _OfferLeftTime;
	
	private Vector3 _StartPos;
	
	private void Awake() {
		_StartPos = transform.localPosition;
		StarterPackShownThisGameplay = false;
	}
	
	private void OnEnable() {
		StartCoroutine(Check());
	}
	
	/// <summary>
	/// Polls once per frame until the pack list is ready. When no pack results, the panel is
	/// returned to its resting position instead of being shown.
	/// </summary>
	private IEnumerator Check() {
		while (!TSVManager.instance.IsPackListReady) {
			yield return null;
		}
		
		if (!StarterPackShownThisGameplay) 	{
			_Pack = TSVManager.instance.GetAvailablePack();
		}
		
		if (_Pack != null) {
			UpdateData(_Pack);
			Show();
			StartCoroutine(CountDown());
		}
		else {
			transform.localPosition = _StartPos;
		}
	}
	
	/// <summary>
	/// Each bonus icon shows only for a positive amount. The gas text prefers a capacity increase
	/// over unlimited gas, and stays unchanged when the pack has neither. The price lookup uses the
	/// same "StarterPack_" plus ID product id that TryBuying purchases.
	/// </summary>
	private void UpdateData(TSVManager.StarterPack pack) {
		_CarImage.sprite = CarsData.instance.cars[pack.CarOrder].carSprite;

		_NearMissBonus.SetActive((pack.NearMissBonus > 0));
		_WrongWayBonus.SetActive((pack.WrongWayBonus > 0));

		_ExtraLife.SetActive((pack.ExtraLife > 0));
		_LivesAmount.text = pack.ExtraLife.ToString();

		_NoAds.SetActive((pack.NoAds > 0));
		_DoubleCash.SetActive((pack.DoubleCash > 0));

		_ExtraCash.SetActive((pack.CashAmount > 0));
		_CashAmount.text = pack.CashAmount.ToString();
		_CashAmountHard.text = pack.HardAmount.ToString();

        if (pack.increaseGasCapacity != 0) {
            _Gas.text = "Increase gas\ncapacity by " + pack.increaseGasCapacity.ToString();
        } else if (pack.unlimitedGas == 1) {
            _Gas.text = "Unlimited gas";
        }

		_Price.text = ShopManager.instance.GetPrice("StarterPack_" + pack.ID);
	}

	/// <summary>
	/// Slides 540 units left from the Awake position. The gas bonus row appears only when the
	/// configuration enables fuel.
	/// </summary>
	public void Show() {
		transform.localPosition = _StartPos;
        StartCoroutine(Move(transform, -540, 0.5f));
        gasBonusGroup.SetActive(ConfigurationManager.Instance.configuration.fuelAvailable);
	}

	/// <summary>
	/// The slide starts only while the object is active, since a coroutine cannot run on an
	/// inactive object. _Pack must still be set here because its ID is saved before it is cleared.
	/// Clearing it also ends CountDown.
	/// </summary>
	public void Hide() {
		if (gameObject.activeInHierarchy)	{
			StartCoroutine(Move(transform, 540, 0.5f));
		}

		StarterPackShownThisGameplay = true;

		PlayerPrefs.SetInt("lastPackId", _Pack.ID);
		
		_Pack = null;

        Notifications.RemoveNotification(0);
	}
	
	public void TryBuying(TSVManager.StarterPack pack) {
		_Pack = pack;
		TryBuying();
	}

	/// <summary>
	/// Without a connection, a popup is shown and no purchase starts. The handlers are attached
	/// before initiatePurchase so the result is caught. Each handler detaches both, so a finished
	/// attempt leaves none behind.
	/// </summary>
	public void TryBuying() {
		if (CurrentPack == null) {
			return;
		}

		if (!AdManager.IsConnected()) {
			MenuController.instance.ShowOneButtonPopup("No internet connection! \n Check your settings and try again later", "OK", MenuController.instance.CloseOneButtonPopup);
			return;
		}

		string packID = string.Format("StarterPack_{0}", CurrentPack.ID);
		PurchasableItem item = Unibiller.GetPurchasableItemById(packID);

		Unibiller.onPurchaseCompleteEvent += PackBought;
		Unibiller.onPurchaseFailed += PackBuyingFailed;

		Unibiller.initiatePurchase(item, string.Empty);
	}

	/// <summary>
	/// CurrentPack is read throughout and Hide comes last, because Hide sets _Pack to null.
	/// </summary>
	private void PackBought(PurchaseEvent purchaseEvent) {
		Unibiller.onPurchaseCompleteEvent -= PackBought;
		Unibiller.onPurchaseFailed -= PackBuyingFailed;

		PlayerPrefs.SetInt("shownPackId", CurrentPack.ID + 1);

		CarInfo carInfo = CarInfo.Load(CarsData.instance.cars[CurrentPack.CarOrder]);

        // An owned car gets the pack amounts added. An unowned car is unlocked with 1 plus each
        // amount; for example, ExtraLife 2 gives 3 lives.
        if (carInfo.available) {
			carInfo.totalLives += CurrentPack.ExtraLife;
			carInfo.nearMissBonus += CurrentPack.NearMissBonus;
			carInfo.wrongWayBonus += CurrentPack.WrongWayBonus;
			carInfo.speedingBonus += CurrentPack.SpeedingBonus;
		} else {
			carInfo.available = true;
			carInfo.totalLives = 1 + CurrentPack.ExtraLife;
			carInfo.nearMissBonus = 1 + CurrentPack.NearMissBonus;
			carInfo.wrongWayBonus = 1 + CurrentPack.WrongWayBonus;
			carInfo.speedingBonus = 1 + CurrentPack.SpeedingBonus;
		}

		carInfo.Save();
		
		// When doubleMoneyNoAds is 1, neither flag is written. Otherwise each flag is written only
		// while it is still 0, so a pack can never clear a flag the player already has.
		bool extendedOffer = PlayerPrefs.GetInt ("doubleMoneyNoAds", 0) == 1;
		bool noAdsBonusAllowed = !extendedOffer && PlayerPrefs.GetInt ("noAds", 0) == 0;
		bool doubleMoneyBonusAllowed = !extendedOffer && PlayerPrefs.GetInt ("doubleMoney", 0) == 0;
		
		if (noAdsBonusAllowed) {
			PlayerPrefs.SetInt ("noAds", CurrentPack.NoAds);
		}
		if (doubleMoneyBonusAllowed) {
			PlayerPrefs.SetInt ("doubleMoney", CurrentPack.DoubleCash);
		}

        PlayerPrefs.SetInt("car", CurrentPack.CarOrder);

		// Capacity only rises. For example, capacity 5 with a pack value of 3 stays 5. Unlimited
		// gas applies only to packs with no capacity increase.
		if (CurrentPack.increaseGasCapacity != 0) {
			if (Global.FuelCapacity < CurrentPack.increaseGasCapacity) {
				Global.FuelCapacity = CurrentPack.increaseGasCapacity;
				MenuController.instance.UpdateMoney();
			}
		} else if (CurrentPack.unlimitedGas == 1 && !Global.isUnlimited) {
			PlayerPrefs.SetInt("unlimitedGas", 1);
			MenuController.instance.UpdateMoney();
		}

		PlayerPrefs.Save();
		
		ShopManager.instance.CreditBalance(CurrentPack.CashAmount, ShopManager.CurrencyType.soft);
		ShopManager.instance.CreditBalance(CurrentPack.HardAmount, ShopManager.CurrencyType.hard);

		MenuController.instance.UpdateMoney();

		// The cached car entry is replaced only when the array is long enough. An open garage
		// reselects the bought car.
		if (CarsData.carsInfo != null && CarsData.carsInfo.Length > CurrentPack.CarOrder) {
			CarsData.carsInfo[CurrentPack.CarOrder] = carInfo;
			
			if (MenuController.instance.paneGarage.activeInHierarchy) {
        MenuController.instance.specialOffer.SetActive(false);

				MenuController.instance.paneGarage.GetComponent<GarageController>().SelectCar(CurrentPack.CarOrder);
			}	
		}

		Hide();
	}
	
	private void PackBuyingFailed(PurchaseFailedEvent purchaseFailedEvent) {
		Unibiller.onPurchaseFailed -= PackBuyingFailed;
		Unibiller.onPurchaseCompleteEvent -= PackBought;
	}

	/// <summary>
	/// Each frame moves by deltaTime / time of the remaining distance, so the slide eases out and
	/// stops once within 1 unit of the target. Example: delta -540, time 0.5, at 60 fps the first
	/// step is -540 / 0.5 / 60 = -18.
	/// </summary>
	private IEnumerator Move(Transform trans, float delta, float time = 1) {
		Vector3 currPos = trans.localPosition;
		float to = currPos.x + delta;
		float step = 0;

		while (Mathf.Abs(currPos.x - to) > 1) {
			step = (to - currPos.x) / time  * Time.deltaTime;

			currPos.x = currPos.x + step;
			
			trans.localPosition = currPos;
			
			yield return null;
		}
	}

	/// <summary>
	/// When time runs out it hides and restarts Check. The text is still written on that pass, then
	/// the loop ends because _Pack is null. Example: 26 h 5 min 3 s shows "26:05:03".
	/// </summary>
	private IEnumerator CountDown() {
		while (_Pack != null) {
			yield return new WaitForEndOfFrame();
			_OfferLeftTime = TSVManager.StarterPack.HideDate - System.DateTime.Now;
			
			if (_OfferLeftTime <= System.TimeSpan.Zero) {
				Hide();
				StartCoroutine(Check());
			}

			_Timer.text = string.Format("{0:0}:{1:00}:{2:00}", (int)_OfferLeftTime.TotalHours, _OfferLeftTime.Minutes, _OfferLeftTime.Seconds);
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	public static TSVManager.StarterPack CurrentPack {
		get {
			return _Pack;
		}
	}
}
