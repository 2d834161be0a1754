/*
 * Drives the garage screen. On enable it waits for TSVManager's steering data, restores the last
 * car from the PlayerPrefs key "car", and reopens the tab (upgrade, decals or colors) held in the
 * static currentPurchaseType. SelectCar is the hub: it replaces the spawned Garage prefab, loads
 * the car's saved color, decal and decal color into the selection fields, applies them to the car
 * material, and refreshes pages, prices, upgrade buttons and stat bars. Purchases use two steps: a
 * Try method checks the ShopManager balance and shows either a confirm popup or a buy-money popup
 * for the shortfall, and the confirm callback re-reads the price, debits, sets the flag in
 * CarsData.carsInfo and calls Save. Per-car state lives in CarsData.carsInfo, indexed by the
 * static selectedCarIndex.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections;
using System.Collections.Generic;
using MIVEFEN.Localization;


public class GarageController : MonoBehaviour
{
    //Panels
    public GameObject decalsPanel, upgrade;
    /// <summary>
    /// ShowBuyPlayButton switches buttonPlay and buttonBuy, while purchaseBar and lockedObject
    /// follow whether the selected car is owned.
    /// </summary>
    public GameObject buttonNext, buttonPrevious, purchaseBar, buttonPlay, buttonBuy, lockedObject;
    public GameObject colorBorder, colors;

    /// <summary>
    /// These are tab indicators. ShowDecals selects buttonTiresSelected, so that indicator marks
    /// the decals tab.
    /// </summary>
    public GarageModeButton buttonTiresSelected, buttonColorsSelected, buttonUpgradeSelected;

    /// <summary>
    /// This is static, so the open tab survives disabling the garage. StartGarage and SelectCar
    /// reopen it, and its default is upgrade, the first enum member.
    /// </summary>
    public static PurchaseType currentPurchaseType;
    /// <summary>
    /// A button's position in this array is the color index used in carsInfo.colors, paintColors
    /// and specularColors. LocateButtons lays the buttons out in this order.
    /// </summary>
    public ColorButton[] colorButtons;

    public SpriteRenderer SR_DecalColor;
    public SpriteRenderer SR_Decal;

    //Statistics
    public UpgradeButton buttonSpeedUpgrade, buttonLifeUpgrade, buttonBrakeUpgrade;
    /// <summary>
    /// UpdateStatistic sets each bar from a fraction of a Global maximum.
    /// </summary>
    public StatisticBar barSpeed, barSteering, barBrake;
    public TextMesh carPrice, carPricePremium;

    /// <summary>
    /// This is the car instance under carsObject. It is null until the first SelectCar, which
    /// destroys and replaces it, and most selection methods dereference it.
    /// </summary>
    private GarageCar selectedCar;
    /// <summary>
    /// This is the previewed color, which may not be owned. currentColor holds the fallback that
    /// SelectLastColor returns to.
    /// </summary>
    private int selectedColorIndex;
    /// <summary>
    /// This index is used both into carsInfo.decals (the owned flags) and into cars[].decals (the
    /// texture, icon and price).
    /// </summary>
    private int selectedDecalIndex;
    private int selectedDecalColorIndex;
    /// <summary>
    /// This gap is added to the fixed 110-unit button step in LocateButtons.
    /// </summary>
    public float buttonDistance;
    public GameObject carsObject;

    //Lock Mechanism
    public GameObject padlock;

    /*TEXTS*/
    public TextMesh carDisplayName;
    public GameObject decalLock;
    public TextMesh decalPrice;
    /// <summary>
    /// currentDecal and currentColor are fallback indices. SelectLastDecal and SelectLastColor use
    /// them only when the car owns that index, and otherwise use 0.
    /// </summary>
    private int currentDecal;
    private int currentColor;
    /// <summary>
    /// BuyColor(ColorButton) or BuyDecalAndColor sets colorToBuy before the parameterless BuyColor
    /// reads it as the confirm callback.
    /// </summary>
    private ColorButton colorToBuy;
    private DecalButton decalToBuy;

    /// <summary>
    /// The class is serializable so Unity can show these pairs in the inspector.
    /// </summary>
    [Serializable]
    public class GarageModeButton
    {
        public GameObject button;
        public GameObject checkMark;

        public void Select()
        {
            // A 180-degree turn around z is the selected look, and Unselect restores 0.
            button.transform.eulerAngles = new Vector3(0, 0, 180);
            checkMark.SetActive(true);
        }

        public void Unselect()
        {
            button.transform.eulerAngles = new Vector3(0, 0, 0);
            checkMark.SetActive(false);

        }
    }

    public enum PurchaseType
    {
        upgrade, colors, tire, decals
    }

    #region properties

    /// <summary>
    /// This is static and reads carsInfo at the static selectedCarIndex, so it resolves to car 0
    /// before any car has been selected.
    /// </summary>
    public static CarInfo CurrentCarInfo { get { return CarsData.carsInfo[selectedCarIndex]; } }

    #endregion  

    [SerializeField] private Sprite _ActivePage;
    [SerializeField] private Sprite _InactivePage;
    [SerializeField] private Color _ActivePageColor;
    [SerializeField] private Color _InactivePageColor;

    /// <summary>
    /// There is one page sprite per car, indexed like CarsData.carsInfo. SelectCar dims the old
    /// index and highlights the new one.
    /// </summary>
    [SerializeField] private SpriteRenderer[] _Pages;


    /// <summary>
    /// This is refreshed after a car change and after every life upgrade.
    /// </summary>
    [SerializeField] private Extras _Extras;

    [SerializeField] private GameObject _spawnedCar;
    [SerializeField] private GameObject _buyHardButton;

    /// <summary>
    /// When only one of the two car prices is positive, SetBuyButtonsPositions moves that price
    /// here.
    /// </summary>
    [SerializeField] private Transform _positionIfOneAvailable;
    /// <summary>
    /// These are captured in Awake and restored at the start of every SetBuyButtonsPositions, so
    /// earlier moves never accumulate.
    /// </summary>
    private Vector3 _startCarPricePos;
    private Vector3 _startCarPricePremiumPos;

    [SerializeField] private Transform _carPriceParent;
    [SerializeField] private Transform _carPricePremiumParent;

    #region MonoBehaviour functions

    private void Awake()
    {
        // Awake runs before OnEnable, so these are the layout positions before any price is moved.
        _startCarPricePos = _carPriceParent.localPosition;
        _startCarPricePremiumPos = _carPricePremiumParent.localPosition;
    }

    void OnEnable()
    {
        // The spawned car is shown only while the garage is enabled.
        _spawnedCar.SetActive(true);
        // The coroutine is started by name and restarts on every enable. Renaming StartGarage
        // means this string must change too.
        StartCoroutine("StartGarage");
    }

    void OnDisable()
    {
        _spawnedCar.SetActive(false);
    }

    #endregion


    /// <summary>
    /// We are waiting for the steering data to be ready so we could
    /// create a car according to loaded data
    /// </summary>
    private IEnumerator StartGarage()
    {
        // Laying out the buttons needs no loaded data, so it runs before the wait.
        LocateButtons();
        // This polls once per frame. SelectCar reads prices, power and upgrade counts from
        // TSVManager, so it must wait for this flag.
        while (!TSVManager.instance.IsSteeringDataReady)
        {
            yield return null;
        }

        // The clamp keeps a stale saved index in range. For example, a saved 7 with 5 cars becomes
        // 4.
        SelectCar(Mathf.Clamp(PlayerPrefs.GetInt("car", 0), 0, CarsData.carsInfo.Length - 1));

        if (currentPurchaseType == PurchaseType.upgrade)
        {
            ShowUpgrade();
        }
        else if (currentPurchaseType == PurchaseType.decals)
        {
            ShowDecals();
        }
        else if (currentPurchaseType == PurchaseType.colors)
        {
            ShowColors();
        }
    }

    /// <summary>
    /// Positioning color buttons and other buttons
    /// </summary>
    void LocateButtons()
    {
        // The row is laid out around the touch center's x. Each button advances by 110 plus
        // buttonDistance.
        float leftPosition = TouchManager.instance.center.x;

        // The start is shifted left by half the row width. For example, with 4 buttons and
        // buttonDistance 10 the step is 120, so x values are center-240, -120, 0 and +120. A
        // single button keeps the center x.
        if (colorButtons.Length > 1)
            leftPosition -= colorButtons.Length * 0.5f * (110 + buttonDistance);

        for (int i = 0; i < colorButtons.Length; i++)
        {
            colorButtons[i].transform.position = new Vector3(leftPosition, colorButtons[i].transform.position.y,
                                                             colorButtons[i].transform.position.z);
            leftPosition += 110 + buttonDistance;
        }
    }

    void ShowColors()
    {
        // The decals indicator is cleared only when the colors panel is not already active in the
        // hierarchy.
        if (!colors.activeInHierarchy)
            buttonTiresSelected.Unselect();
        buttonColorsSelected.Select();
        buttonUpgradeSelected.Unselect();

        // The tab indicator is set even for an unowned car, but the panel appears only when the
        // car is available.
        colors.SetActive(CarsData.carsInfo[selectedCarIndex].available);
        currentPurchaseType = PurchaseType.colors;
        decalsPanel.SetActive(false);
        upgrade.SetActive(false);
    }

    void ShowDecals()
    {
        buttonTiresSelected.Select();
        buttonColorsSelected.Unselect();
        buttonUpgradeSelected.Unselect();
        colors.SetActive(false);
        upgrade.SetActive(false);
        decalsPanel.SetActive(CarsData.carsInfo[selectedCarIndex].available);

        // currentDecal follows the previewed decal only when that decal is owned.
        if (CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex])
            currentDecal = selectedDecalIndex;
        currentPurchaseType = PurchaseType.decals;
    }

    void ShowUpgrade()
    {
        // Entering the upgrade tab reverts any unowned previewed decal and color to their
        // fallbacks. Those methods also save the fallback, so no unbought choice stays on the car.
        SelectLastDecal();
        SelectLastColor();
        buttonTiresSelected.Unselect();
        buttonColorsSelected.Unselect();
        buttonUpgradeSelected.Select();
        colors.SetActive(false);
        decalsPanel.SetActive(false);
        upgrade.SetActive(CarsData.carsInfo[selectedCarIndex].available);
        currentPurchaseType = PurchaseType.upgrade;
    }

    /// <summary>
    /// A tap on a different color only previews it; buy is false, so it is not saved as the car's
    /// color. A second tap on the already selected color starts the purchase, and cancelling
    /// reverts through SelectLastColor.
    /// </summary>
    public void BuyColor(ColorButton colorButton)
    {
        if (selectedColorIndex != colorButton.id)
        {
            SelectColor(colorButton.id, false);
        }
        else
        {
            colorToBuy = colorButton;
            if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= colorButton.price)
            {
                string text = LocalizationManager.GetText("buy_color_popup");
                MenuController.instance.ShowBuyPopup(text, colorButton.price, BuyColor, SelectLastColor, ShopManager.CurrencyType.soft);
            }
            else
            {
                // This is the shortfall with the balance truncated to int. For example, a price of
                // 500 and a balance of 320 gives 180.
                int diff = colorButton.price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
                MenuController.instance.ShowBuyMoneyPopup(diff, ShopManager.CurrencyType.soft, SelectLastColor);
            }
        }
    }

    public void BuyColor()
    {
        // This does nothing if the selected color is already owned. The index that gets unlocked
        // is colorToBuy's position in colorButtons.
        if (CarsData.carsInfo[selectedCarIndex].colors[selectedColorIndex] == false)
        {
            // The color is unlocked and the UI updated only when DebitBalance reports success.
            if (ShopManager.instance.DebitBalance(colorToBuy.price, ShopManager.CurrencyType.soft))
            {
                int cIndex = Array.IndexOf(colorButtons, colorToBuy);
                CarsData.carsInfo[selectedCarIndex].colors[cIndex] = true;
                CarsData.carsInfo[selectedCarIndex].Save();
                currentColor = cIndex;
                SelectColor(cIndex);
                MenuController.instance.UpdateMoney();
                colorToBuy.SetAvailable(true);
            }
        }
    }

    /// <summary>
    /// Special cars ignore every color change. Otherwise the color goes to the material, and with
    /// buy true (the default) it is also saved as the car's color.
    /// </summary>
    public void SelectColor(int colorIndex, bool buy = true)
    {
        if (selectedCar.special)
            return;
        selectedColorIndex = colorIndex;

        // The border sits at the button's position offset by (0, -36, -4).
        colorBorder.transform.position = new Vector3(colorButtons[selectedColorIndex].transform.position.x, colorButtons[selectedColorIndex].transform.position.y,
                                          colorButtons[selectedColorIndex].transform.position.z) + new Vector3(0f, -36, -4f);
        if (buy)
        {
            CarsData.carsInfo[selectedCarIndex].color = selectedColorIndex;
            CarsData.carsInfo[selectedCarIndex].Save();
        }
        colorButtonPriceText.text = string.Format("{0}\n{1}", LocalizationManager.GetText("button_buy"), colorButtons[selectedColorIndex].price.ToString());
        // The paint and specular colors come from per-car arrays that share the color index.
        selectedCar.renderer.material.SetColor("_Color", CarsData.instance.cars[selectedCarIndex].paintColors[selectedColorIndex]);
        selectedCar.renderer.material.SetColor("_SpecularColor", CarsData.instance.cars[selectedCarIndex].specularColors[selectedColorIndex]);
        ShowBuyPlayButton();
    }

    public TextMesh colorButtonPriceText;

    /// <summary>
    /// This overload always saves the tapped color as the car's color, but moves currentColor only
    /// if that color is owned.
    /// </summary>
    public void SelectColor(ColorButton colorButton)
    {
        if (selectedCar.special)
            return;
        colorButtonPriceText.text = string.Format("{0}\n{1}", LocalizationManager.GetText("button_buy"), colorButtons[selectedColorIndex].price.ToString());
        selectedColorIndex = Array.IndexOf(colorButtons, colorButton);
        if (CarsData.carsInfo[selectedCarIndex].colors[selectedColorIndex])
            currentColor = selectedColorIndex;


        colorBorder.transform.position = new Vector3(colorButtons[selectedColorIndex].transform.position.x, colorButtons[selectedColorIndex].transform.position.y,
                                          colorButtons[selectedColorIndex].transform.position.z) + new Vector3(0f, -36, -4f);

        CarsData.carsInfo[selectedCarIndex].color = selectedColorIndex;
        CarsData.carsInfo[selectedCarIndex].Save();
        ShowBuyPlayButton();
        selectedCar.renderer.material.SetColor("_Color", CarsData.instance.cars[selectedCarIndex].paintColors[selectedColorIndex]);
        selectedCar.renderer.material.SetColor("_SpecularColor", CarsData.instance.cars[selectedCarIndex].specularColors[selectedColorIndex]);

    }



    /// <summary>
    /// speed is the number of bought levels, and upgrading is offered while it is below the count.
    /// For example, with a count of 5, speed 5 does nothing; at speed 2 the price is the entry for
    /// level 2.
    /// </summary>
    void TryUpgradeSpeed()
    {
        if (CarsData.carsInfo[selectedCarIndex].speed < TSVManager.instance.GetSpeedUpgradesCount(selectedCarIndex))
        {
            var nextCost = TSVManager.instance.GetSpeedUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
            if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= nextCost)
            {
                var text = LocalizationManager.GetText("popupTitle_confirmUpgradeSpeed");
                MenuController.instance.ShowBuyPopup(text, nextCost, UpgradeSpeed, null, ShopManager.CurrencyType.soft);
            }
            else
            {
                int difference = nextCost - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
                MenuController.instance.ShowBuyMoneyPopup(difference, ShopManager.CurrencyType.soft);
            }
        }
    }

    /// <summary>
    /// The name joins the index, the car name, index plus 1, and the suffix. For example, index 2,
    /// name "N" and suffix "S" give "2_N_3S".
    /// </summary>
    public string ItemName(string sufix)
    {
        return string.Format("{0}_{1}_{2}{3}", selectedCarIndex, CurrentCarInfo.name, selectedCarIndex + 1, sufix);
    }

    /// <summary>
    /// The price is read again at confirm time from the current level, so it matches what
    /// TryUpgradeSpeed showed only if speed has not changed since.
    /// </summary>
    void UpgradeSpeed()
    {
        var nextCost = TSVManager.instance.GetSpeedUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
        if (ShopManager.instance.DebitBalance(nextCost, ShopManager.CurrencyType.soft))
        {
            MenuController.instance.UpdateMoney();
            CarsData.carsInfo[selectedCarIndex].speed++;
            CarsData.carsInfo[selectedCarIndex].Save();
            UpdateUpgradeButotns();
            UpdateStatistic();
        }
    }

    void TryUpgradeExtraTime()
    {
        // Extra time is accepted while it is below the count plus 1, the same value at which
        // UpdateUpgradeButotns locks the button. For example, with a count of 3, upgrades stop at
        // 4. This upgrade is paid in hard currency.
        if (CarsData.carsInfo[selectedCarIndex].extraTime < TSVManager.instance.GetExtraTimeUpgradesCount(selectedCarIndex) + 1)
        {
            var nextCost = TSVManager.instance.GetExtraTimePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].extraTime);
            if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= nextCost)
            {
                var text = LocalizationManager.GetText("popupTitle_confirmUpgradeExtraTime");
                MenuController.instance.ShowBuyPopup(text, nextCost, UpgradeExtraTime, null, ShopManager.CurrencyType.hard);
            }
            else
            {
                int difference = nextCost - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
                MenuController.instance.ShowBuyMoneyPopup(difference, ShopManager.CurrencyType.hard);
            }
        }
    }

    void UpgradeExtraTime()
    {
        var nextCost = TSVManager.instance.GetExtraTimePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].extraTime);
        if (ShopManager.instance.DebitBalance(nextCost, ShopManager.CurrencyType.hard))
        {
            MenuController.instance.UpdateMoney();
            UpgradeExtraTimeSelectedCar();
        }
    }

    /// <summary>
    /// This adds a level without any charge. UpgradeExtraTime calls it after a debit, and
    /// BuyCarPremium calls it as a free bonus.
    /// </summary>
    void UpgradeExtraTimeSelectedCar()
    {
        CarsData.carsInfo[selectedCarIndex].extraTime++;
        CarsData.carsInfo[selectedCarIndex].Save();
        UpdateUpgradeButotns();
        UpdateStatistic();
    }

    void TryUpgradeLives()
    {
        // The limit is checked on totalLives, while the price is looked up by lives.
        // UpgradeLivesSelectedCar raises both together, and UpdateUpgradeButotns uses the same
        // split.
        if (CarsData.carsInfo[selectedCarIndex].totalLives < TSVManager.instance.GetLivesUpgradesCount(selectedCarIndex) + 1)
        {
            var nextCost = TSVManager.instance.GetLifePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].lives);
            if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= nextCost)
            {
                var text = LocalizationManager.GetText("popupTitle_confirmUpgradeExtraLife");
                MenuController.instance.ShowBuyPopup(text, nextCost, UpgradeLives, null, ShopManager.CurrencyType.hard);
            }
            else
            {
                int difference = nextCost - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
                MenuController.instance.ShowBuyMoneyPopup(difference, ShopManager.CurrencyType.hard);
            }
        }
    }

    void UpgradeLives()
    {
        var nextCost = TSVManager.instance.GetLifePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].lives);
        if (ShopManager.instance.DebitBalance(nextCost, ShopManager.CurrencyType.hard))
        {
            MenuController.instance.UpdateMoney();
            UpgradeLivesSelectedCar();
        }
    }

    /// <summary>
    /// lives and totalLives are incremented together, then saved. The upgrade buttons, stats and
    /// extras are then refreshed.
    /// </summary>
    void UpgradeLivesSelectedCar()
    {
        CarsData.carsInfo[selectedCarIndex].lives++;
        CarsData.carsInfo[selectedCarIndex].totalLives++;
        CarsData.carsInfo[selectedCarIndex].Save();
        UpdateUpgradeButotns();
        UpdateStatistic();
        _Extras.UpdateFields();
    }

    /// <summary>
    /// The previews are reverted before switching, so the car being left is saved with an owned
    /// decal and color, or with index 0. Wrapping turns the last car into car 0.
    /// </summary>
    void NextCar()
    {
        var next = selectedCarIndex + 1;
        SelectLastDecal();
        SelectLastColor();
        if (next >= CarsData.carsInfo.Length)
            next = 0;
        SelectCar(next);
    }

    void PreviousCar()
    {
        // Wrapping turns car 0 into the last car.
        var previous = selectedCarIndex - 1;
        SelectLastDecal();
        SelectLastColor();
        if (previous < 0)
            previous = CarsData.carsInfo.Length - 1;
        SelectCar(previous);
    }

    /// <summary>
    /// This is static, so it persists across garage openings and is shared with CurrentCarInfo.
    /// </summary>
    public static int selectedCarIndex = 0;


    public void SelectCar(int index)
    {

        // The old instance is destroyed and unused assets are unloaded, so the prefab loaded for
        // the previous car can be released.
        if (selectedCar != null)
        {
            Destroy(selectedCar.gameObject);
            Resources.UnloadUnusedAssets();
        }

        // The old page is dimmed before selectedCarIndex changes, because it is indexed by the
        // outgoing value.
        _Pages[selectedCarIndex].sprite = _InactivePage;
        _Pages[selectedCarIndex].color = _InactivePageColor;

        _Pages[index].sprite = _ActivePage;
        _Pages[index].color = _ActivePageColor;

        selectedCarIndex = index;
        // The text reads name (current power) on one line and Power (base - max) below. For
        // example, "Name (120)" over "Power (100 - 150)".
        carDisplayName.text = string.Format("{0} ({1})\nPower ({2} - {3})", CarsData.instance.cars[index].displayName, TSVManager.instance.GetCarPower(index, CurrentCarInfo.speed), TSVManager.instance.GetCarPower(index, 0), TSVManager.instance.GetCarMaxPower(index));


        // The prefab is loaded from Resources at "Garage/" plus the car's name.
        var path = "Garage/";
        path += CarsData.instance.cars[index].name;


        var loadedCar = Instantiate(Resources.Load<GameObject>(path));

        selectedCar = loadedCar.GetComponent<GarageCar>();
        selectedCar.transform.parent = carsObject.transform;
        selectedCar.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        selectedCar.transform.localPosition = Vector3.zero;

        // The saved choices are copied into the selection fields before being applied, so the
        // apply calls below reuse the current selection logic.
        currentColor = CarsData.carsInfo[index].color;
        selectedDecalIndex = CarsData.carsInfo[index].decal;
        currentDecal = selectedDecalIndex;
        selectedDecalColorIndex = CarsData.carsInfo[index].decalColor;

        // With the default buy of true this saves the color again. A special car keeps its
        // prefab's color.
        SelectColor(currentColor);
        SelectDecal();

        SelectDecalColor();

        if (currentPurchaseType == PurchaseType.upgrade)
            ShowUpgrade();
        else if (currentPurchaseType == PurchaseType.colors)
            ShowColors();
        else if (currentPurchaseType == PurchaseType.decals)
            ShowDecals();


        // The purchase bar and the padlock or lock overlay are mutually exclusive, depending on
        // ownership.
        purchaseBar.SetActive(CarsData.carsInfo[index].available);
        lockedObject.SetActive(!CarsData.carsInfo[index].available);
        padlock.SetActive(!CarsData.carsInfo[index].available);

        var _carPrice = TSVManager.instance.GetCarPrice(index);
        var _carPricePremium = TSVManager.instance.GetCarPremiumPrice(index);
        SetBuyButtonsPositions(_carPrice, _carPricePremium);

        carPrice.text = _carPrice.ToString();
        carPricePremium.text = _carPricePremium.ToString();

        // The refresh happens after selectedCarIndex is updated, because every refresh method
        // reads it.
        UpdateColorButtons();
        UpdateUpgradeButotns();
        UpdateStatistic();
        _Extras.UpdateFields();

        ShowBuyPlayButton();
        // Persisting the index lets StartGarage restore this car, and CheckFavouriteCar reads the
        // same key.
        PlayerPrefs.SetInt("car", index);
    }

    /// <summary>
    /// If both prices are positive, both show at their start positions. If only one is positive,
    /// that one moves to _positionIfOneAvailable and the other is hidden. If neither is positive,
    /// both show at their start positions.
    /// </summary>
    private void SetBuyButtonsPositions(int _carPrice, int _carPricePremium)
    {
        _carPriceParent.localPosition = _startCarPricePos;
        _carPricePremiumParent.localPosition = _startCarPricePremiumPos;

        _carPriceParent.gameObject.SetActive(true);
        _carPricePremiumParent.gameObject.SetActive(true);

        if (_carPrice <= 0 && _carPricePremium > 0)
        {
            _carPricePremiumParent.localPosition = _positionIfOneAvailable.localPosition;
            _carPriceParent.gameObject.SetActive(false);
        }
        else if (_carPricePremium <= 0 && _carPrice > 0)
        {
            _carPriceParent.localPosition = _positionIfOneAvailable.localPosition;
            _carPricePremiumParent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Decal color cycles with wrap-around, and SelectDecalColor saves the result at once with no
    /// purchase step.
    /// </summary>
    void NextDecalColor()
    {
        selectedDecalColorIndex++;
        if (selectedDecalColorIndex >= CarsData.instance.decalsColors.Length)
        {
            selectedDecalColorIndex = 0;
        }
        SelectDecalColor();
    }

    void PreviousDecalColor()
    {
        selectedDecalColorIndex--;
        if (selectedDecalColorIndex < 0)
        {
            selectedDecalColorIndex = CarsData.instance.decalsColors.Length - 1;
        }
        SelectDecalColor();
    }

    /// <summary>
    /// The decal color goes to the material and to the preview sprite, then is saved for the car
    /// with no ownership check.
    /// </summary>
    void SelectDecalColor()
    {
        selectedCar.renderer.material.SetColor("_DecalColor", CarsData.instance.decalsColors[selectedDecalColorIndex]);
        SR_DecalColor.color = CarsData.instance.decalsColors[selectedDecalColorIndex];
        CarsData.carsInfo[selectedCarIndex].decalColor = selectedDecalColorIndex;
        CarsData.carsInfo[selectedCarIndex].Save();
    }

    void NextDecal()
    {
        selectedDecalIndex++;
        // The cycle runs over the selected car's own decal list, so its length can differ per car.
        if (selectedDecalIndex >= CarsData.instance.cars[selectedCarIndex].decals.Length)
        {
            selectedDecalIndex = 0;
        }
        SelectDecal();
    }

    void PreviousDecal()
    {
        selectedDecalIndex--;
        if (selectedDecalIndex < 0)
        {
            selectedDecalIndex = CarsData.instance.cars[selectedCarIndex].decals.Length - 1;
        }
        SelectDecal();
    }

    /// <summary>
    /// The decal texture and icon are applied and the index is saved even if the decal is unowned.
    /// currentDecal moves only for an owned decal.
    /// </summary>
    void SelectDecal()
    {
        selectedCar.renderer.material.SetTexture("_DecalTex", CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].DecalTexture);

        SR_Decal.sprite = CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].DecalIcon;

        if (CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex])
            currentDecal = selectedDecalIndex;
        CarsData.carsInfo[selectedCarIndex].decal = selectedDecalIndex;
        CarsData.carsInfo[selectedCarIndex].Save();
        colorButtonPriceText.text = string.Format("{0}\n{1}", LocalizationManager.GetText("button_buy"), 2000);
        ShowBuyPlayButton();
    }

    /// <summary>
    /// This falls back to currentDecal when the car owns it, and otherwise to decal 0. SelectDecal
    /// then applies and saves it.
    /// </summary>
    void SelectLastDecal()
    {
        selectedDecalIndex = CarsData.carsInfo[selectedCarIndex].decals[currentDecal] ? currentDecal : 0;
        SelectDecal();
    }

    void SelectLastColor()
    {
        // This falls back to currentColor when the car owns it, and otherwise to color 0. It is
        // then applied and saved through SelectColor.
        selectedColorIndex = CarsData.carsInfo[selectedCarIndex].colors[currentColor] ? currentColor : 0;
        SelectColor(selectedColorIndex);
    }

    void ShowBuyPlayButton()
    {
        // A price of 0 counts as available even when the owned flag is false.
        bool isDecalAvailable = CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex] || CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price == 0;
        bool isColorAvailable = (CarsData.carsInfo[selectedCarIndex].colors[selectedColorIndex] || colorButtons[selectedColorIndex].price == 0);

        // An unowned decal takes priority: its price is shown on the decal lock and Buy replaces
        // Play. An unowned color alone shows Buy without the decal lock. Play is shown only when
        // both are available and the car is owned.
        if (isDecalAvailable == false)
        {
            decalPrice.text = CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price.ToString();
            decalLock.SetActive(true);
            buttonPlay.SetActive(false);
            buttonBuy.SetActive(true);
        }
        else if (isColorAvailable == false)
        {
            decalLock.SetActive(false);
            buttonPlay.SetActive(false);
            buttonBuy.SetActive(true);
        }
        else
        {
            buttonPlay.SetActive(CarsData.carsInfo[selectedCarIndex].available);
            buttonBuy.SetActive(false);
            decalLock.SetActive(false);
        }
    }

    void TryBuyingDecal()
    {
        // Cancelling the confirm popup reverts through SelectLastDecal. The insufficient-funds
        // popup gets no revert callback.
        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price)
        {
            var text = LocalizationManager.GetText("buy_decal_popup");
            MenuController.instance.ShowBuyPopup(text, CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price, BuyDecal, SelectLastDecal, ShopManager.CurrencyType.soft);
        }
        else
        {
            int diff = CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
            MenuController.instance.ShowBuyMoneyPopup(diff, ShopManager.CurrencyType.soft);
        }
    }

    /// <summary>
    /// This builds one popup for whatever is unowned among the previewed decal and color. Only the
    /// owned flags are checked, and the cancel delegate chains a revert for each unowned part.
    /// </summary>
    void TryBuyingDecalAndColor()
    {
        var isDecalAvailable = CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex];
        var isColorAvailable = CarsData.carsInfo[selectedCarIndex].colors[selectedColorIndex];
        MenuController.EmptyDelegate cancelDelegate = null;
        if (!isColorAvailable)
        {
            cancelDelegate += SelectLastColor;
        }
        if (!isDecalAvailable)
        {
            cancelDelegate += SelectLastDecal;
        }
        // Owned parts cost 0. For example, an unowned decal at 300 plus an owned color gives 300;
        // if the color is also unowned at 200, the total is 500.
        var p1 = isDecalAvailable ? 0 : CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price;
        var p2 = isColorAvailable ? 0 : colorButtons[selectedColorIndex].price;
        var popupValue = p1 + p2;
        string text = "buy ";
        // When both are unowned, the title is the fixed English text; otherwise it is the
        // single-item localized title.
        if (!isColorAvailable && !isDecalAvailable)
            text += "this\n decal and color";
        else if (!isColorAvailable)
            text = LocalizationManager.GetText("buy_color_popup");
        else if (!isDecalAvailable)
            text = LocalizationManager.GetText("buy_decal_popup");

        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= popupValue)
        {
            MenuController.instance.ShowBuyPopup(text, popupValue, BuyDecalAndColor, cancelDelegate, ShopManager.CurrencyType.soft);
        }
        else
        {
            int diff = popupValue - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
            MenuController.instance.ShowBuyMoneyPopup(diff, ShopManager.CurrencyType.soft, cancelDelegate);
        }
    }

    /// <summary>
    /// The price is 0 when the decal is already owned, so it is debited with 0 and still marked
    /// owned.
    /// </summary>
    void BuyDecal()
    {
        var price = !CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex] ? CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price : 0;
        if (ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.soft))
        {
            MenuController.instance.UpdateMoney();
            CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex] = true;
            CarsData.carsInfo[selectedCarIndex].Save();
            currentDecal = selectedDecalIndex;
            ShowBuyPlayButton();
        }
    }

    /// <summary>
    /// BuyDecal debits first. BuyColor then checks color ownership itself, so an owned color adds
    /// no second charge. Setting currentColor first means a successful color purchase keeps this
    /// color.
    /// </summary>
    void BuyDecalAndColor()
    {
        BuyDecal();
        currentColor = selectedColorIndex;
        colorToBuy = colorButtons[selectedColorIndex];
        BuyColor();
    }

    public void UpdateColorButtons()
    {
        // This loops over the car's color flags, so colorButtons must have at least that many
        // entries.
        for (var i = 0; i < CarsData.carsInfo[selectedCarIndex].colors.Length; i++)
        {
            colorButtons[i].UpdateButton();
        }
    }



    /// <summary>
    /// Speed locks when it equals the count, while lives and extra time lock at count plus 1. Each
    /// shown level is the stored value plus 1, with the price looked up at the stored value.
    /// </summary>
    void UpdateUpgradeButotns()
    {
        // Engine Speed
        if (CarsData.carsInfo[selectedCarIndex].speed == TSVManager.instance.GetSpeedUpgradesCount(selectedCarIndex))
        {
            buttonSpeedUpgrade.Lock(true);
        }
        else
        {
            buttonSpeedUpgrade.levelText.text = "LV. " + (CarsData.carsInfo[selectedCarIndex].speed + 1);
            buttonSpeedUpgrade.priceText.text = TSVManager.instance.GetSpeedUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed).ToString();
            buttonSpeedUpgrade.Lock(false);
        }

        // Life Upgrade
        if (CarsData.carsInfo[selectedCarIndex].totalLives == TSVManager.instance.GetLivesUpgradesCount(selectedCarIndex) + 1)
        {
            buttonLifeUpgrade.Lock(true);
        }
        else
        {
            buttonLifeUpgrade.levelText.text = "LV. " + (CarsData.carsInfo[selectedCarIndex].lives + 1);
            buttonLifeUpgrade.priceText.text = TSVManager.instance.GetLifePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].lives).ToString();
            buttonLifeUpgrade.Lock(false);
        }

        // Extra Time
        if (CarsData.carsInfo[selectedCarIndex].extraTime == TSVManager.instance.GetExtraTimeUpgradesCount(selectedCarIndex) + 1)
        {
            buttonBrakeUpgrade.Lock(true);
        }
        else
        {
            buttonBrakeUpgrade.levelText.text = "LV. " + (CarsData.carsInfo[selectedCarIndex].extraTime + 1);
            buttonBrakeUpgrade.priceText.text = TSVManager.instance.GetExtraTimePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].extraTime).ToString();
            buttonBrakeUpgrade.Lock(false);
        }
    }

    /// <summary>
    /// Speed fraction is the max velocity times the speed modifier over Global.maxSpeed. For
    /// example, 40 × 1.25 / 100 gives 0.5. Steering and brake use base values only, so upgrades
    /// move only the speed bar.
    /// </summary>
    void UpdateStatistic()
    {
        float unityValue = TSVManager.instance.GetVelocityCarsMax(selectedCarIndex);
        var upgrade = TSVManager.instance.GetCarSpeedMod(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
        var fraction = unityValue * upgrade / Global.maxSpeed;
        barSpeed.SetValue(fraction);

        unityValue = TSVManager.instance.GetCarSteering(selectedCarIndex);
        fraction = unityValue / Global.maxSteer;
        barSteering.SetValue(fraction);

        unityValue = TSVManager.instance.GetBrakeVelocityMax(selectedCarIndex);
        fraction = unityValue / Global.maxBrake;
        barBrake.SetValue(fraction);

        // The name and power text is rewritten so the current power reflects a just-bought speed
        // level.
        carDisplayName.text = string.Format("{0} ({1})\nPower ({2} - {3})", CarsData.instance.cars[selectedCarIndex].displayName, TSVManager.instance.GetCarPower(selectedCarIndex, CurrentCarInfo.speed), TSVManager.instance.GetCarPower(selectedCarIndex, 0), TSVManager.instance.GetCarMaxPower(selectedCarIndex));
    }

    void TryBuyCar()
    {
        // With FollowsOrder set, the previous car must be owned. The clamp makes index 0 check car
        // 0 itself.
        if (TSVManager.instance.FollowsOrder && !CarsData.carsInfo[Mathf.Clamp(selectedCarIndex - 1, 0, CarsData.carsInfo.Length - 1)].available)
        {
            MenuController.instance.ShowOneButtonPopup("You have to unlock previous bikes first", "OK", MenuController.instance.CloseOneButtonPopup);
            return;
        }
        // Soft currency is used. TryBuyCarPremium follows the same flow with hard currency.
        int carPrice = TSVManager.instance.GetCarPrice(selectedCarIndex);
        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= carPrice)
        {
            string text = LocalizationManager.GetText("popupTitle_buyCarConfirm");
            MenuController.instance.ShowBuyPopup(text, carPrice, BuyCar, null, ShopManager.CurrencyType.soft);
        }
        else
        {
            int diff = carPrice - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
            MenuController.instance.ShowBuyMoneyPopup(diff, ShopManager.CurrencyType.soft);
        }
    }

    void TryBuyCarPremium()
    {
        if (TSVManager.instance.FollowsOrder && !CarsData.carsInfo[Mathf.Clamp(selectedCarIndex - 1, 0, CarsData.carsInfo.Length - 1)].available)
        {
            MenuController.instance.ShowOneButtonPopup("You have to unlock previous cars first", "OK", MenuController.instance.CloseOneButtonPopup);
            return;
        }

        int carPricePremium = TSVManager.instance.GetCarPremiumPrice(selectedCarIndex);
        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= carPricePremium)
        {
            string text = LocalizationManager.GetText("popupTitle_buyCarConfirm");
            MenuController.instance.ShowBuyPopup(text, carPricePremium, BuyCarPremium, null, ShopManager.CurrencyType.hard);
        }
        else
        {
            int diff = carPricePremium - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
            MenuController.instance.ShowBuyMoneyPopup(diff, ShopManager.CurrencyType.hard);
        }
    }

    /// <summary>
    /// After the debit, the bar, lock, Play button and padlock are set directly rather than through
    /// SelectCar. The upgrade tab then opens.
    /// </summary>
    void BuyCar()
    {
        var nextCost = TSVManager.instance.GetCarPrice(selectedCarIndex);
        if (ShopManager.instance.DebitBalance(nextCost, ShopManager.CurrencyType.soft))
        {
            MenuController.instance.UpdateMoney();
            CarsData.carsInfo[selectedCarIndex].available = true;
            CarsData.carsInfo[selectedCarIndex].Save();
            purchaseBar.SetActive(true);
            lockedObject.SetActive(false);
            buttonPlay.SetActive(true);
            padlock.SetActive(false);

            ShowUpgrade();
        }
    }

    /// <summary>
    /// A premium purchase also grants one free extra-time level and one free life level, after the
    /// car is marked available.
    /// </summary>
    void BuyCarPremium()
    {
        var nextCost = TSVManager.instance.GetCarPremiumPrice(selectedCarIndex);
        if (ShopManager.instance.DebitBalance(nextCost, ShopManager.CurrencyType.hard))
        {
            MenuController.instance.UpdateMoney();
            CarsData.carsInfo[selectedCarIndex].available = true;

            CarsData.carsInfo[selectedCarIndex].Save();
            purchaseBar.SetActive(true);
            lockedObject.SetActive(false);

            buttonPlay.SetActive(true);
            padlock.SetActive(false);

            ShowUpgrade();
            UpgradeExtraTimeSelectedCar();
            UpgradeLivesSelectedCar();

        }
    }

    public bool RotateCar(Vector2 delta)
    {
        return false;
    }

    public void MoveButtons(float xDelta)
    {
    }

    /// <summary>
    /// Outside daily races, this adds a race to the car in PlayerPrefs "car". It makes that car the
    /// favourite when its new count exceeds the favourite's count, which is read before the
    /// increment. For example, favourite 10 and car 10 gives 11 &gt; 10, so the car is switched in.
    /// </summary>
    public static void CheckFavouriteCar()
    {
        if (Global.playModeType == Global.PlayModeType.daily_race) return;
        var car = PlayerPrefs.GetInt("car", 0);
        var favourite = PlayerPrefs.GetInt("favouriteCarIndex", 0);
        var favRaces = CarsData.carsInfo[favourite].races;

        CarsData.carsInfo[car].races++;
        CarsData.carsInfo[car].Save();
        if (favRaces < CarsData.carsInfo[car].races)
        {
            PlayerPrefs.SetInt("favouriteCarIndex", car);
            PlayerPrefs.SetString("favouriteCar", CarsData.instance.cars[car].displayName);
        }
    }
}
