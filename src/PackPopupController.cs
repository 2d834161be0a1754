/*
 * Fills a starter pack purchase popup from StarterPack.CurrentPack each time it is enabled,
 * showing the price, car icon, amounts and bonus badges. Show activates the popup and swaps
 * MenuController's back action for Hide; Hide restores the saved action. Buy attempts the purchase
 * and then closes the popup.
 */
using UnityEngine;

public class PackPopupController : MonoBehaviour {
    [SerializeField]
    private StarterPack _StarterPack;
    [SerializeField]
    private SpriteRenderer _CarIcon;
    [SerializeField]
    private TextMesh _LifeAmount;
    [SerializeField]
    private TextMesh _CashAmount;
    [SerializeField]
    private TextMesh _CashAmountHard;
    [SerializeField]
    private TextMesh _Price;
    [SerializeField]
    private GameObject _ExtraLife;
    [SerializeField]
    private GameObject _NoAds;
    [SerializeField]
    private GameObject _DoubleCash;
    [SerializeField]
    private GameObject _WrongWay;
    [SerializeField]
    private GameObject _NearMiss;
    [SerializeField]
    private GameObject _Speeding;

    private MenuController.EmptyDelegate previousBackAction;

    private void OnEnable() {

        if (StarterPack.CurrentPack != null) {
            // The store price is looked up under the key "StarterPack_" followed by the pack ID.
            _Price.text = "BUY " + ShopManager.instance.GetPrice("StarterPack_" + StarterPack.CurrentPack.ID);
            // CarOrder is used as an index into CarsData's car list.
            _CarIcon.sprite = CarsData.instance.cars[StarterPack.CurrentPack.CarOrder].carSprite;
            _LifeAmount.text = StarterPack.CurrentPack.ExtraLife.ToString();
            _ExtraLife.SetActive(StarterPack.CurrentPack.ExtraLife > 0);
            _CashAmount.text = StarterPack.CurrentPack.CashAmount.ToString();
            _CashAmountHard.text = StarterPack.CurrentPack.HardAmount.ToString();
            // NoAds and DoubleCash are numeric flags where any non-zero value shows the badge.
            _NoAds.SetActive(!(StarterPack.CurrentPack.NoAds == 0));
            _DoubleCash.SetActive(!(StarterPack.CurrentPack.DoubleCash == 0));
            _Speeding.SetActive(StarterPack.CurrentPack.SpeedingBonus > 0f);
            _NearMiss.SetActive(StarterPack.CurrentPack.NearMissBonus > 0f);
        }
    }

    void Update() {

    }

    public void Show() {
        // Activating the popup runs OnEnable before the back action is saved.
        gameObject.SetActive(true);

        previousBackAction = MenuController.instance.backAction;
        // The previous action is saved so Hide can put it back; Show and Hide are meant to
        // alternate.
        MenuController.instance.backAction = Hide;
    }

    /// <summary>
    /// OnEnable sets every badge here except _WrongWay when a pack exists, so only that one
    /// survives a later enable.
    /// </summary>
    public void SetBonuses(int livesAmount, bool noAds, bool doubleCash, bool wrongWay, bool nearMiss, bool speeding) {
        _LifeAmount.text = livesAmount.ToString();
        _ExtraLife.SetActive(livesAmount > 0);
        _NoAds.SetActive(noAds);
        _DoubleCash.SetActive(doubleCash);
        _WrongWay.SetActive(wrongWay);
        _NearMiss.SetActive(nearMiss);
        _Speeding.SetActive(speeding);
    }

    public void Hide() {
        gameObject.SetActive(false);
        MenuController.instance.backAction = previousBackAction;
    }

    public void Buy() {
        _StarterPack.TryBuying();
        // Closes the popup whatever the outcome of TryBuying.
        Hide();
    }
}
