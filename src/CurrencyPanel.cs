/*
 * Shows the player's soft and hard currency and fuel in the menu header, and lays itself out for
 * the screen. OnEnable adjusts scale and position in the scene with build index 1. When the
 * configuration turns fuel off, Show hides the fuel group and moves the shop and hard buttons to
 * their no-fuel anchors. The Update methods refresh the texts from ShopManager and Global.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MIVEFEN.Localization;

public class CurrencyPanel : MonoBehaviour
{
    public enum CurrencyToUpdate
    {
        soft,
        hard,
        both
    }

    [SerializeField]
    private TextMesh _SoftText;

    [SerializeField]
    private TextMesh _HardText;

    [SerializeField]
    private TextMesh _Fuel;

    [SerializeField]
    private TextMesh _adSliderTop;

    [SerializeField]
    private TextMesh _adSliderBottom;

    public Color noGas;
    public Color maxGas;
    public Color xGas;

    public StatisticBar gasBar;

    public GameObject bgCurrency;
    public GameObject separatorCurrency;
    public GameObject separatorCurrency2;
    public GameObject fuelGroup;

    public Transform shopButton;
    public Transform noFuelShopButton;

    public Transform hardButton;
    public Transform noFuelHardButton;

    private void OnEnable()
    {
        // An aspect below 1.5 covers 4:3 (1.33) but not 16:9 (1.78); both branches act only in the
        // scene with build index 1.
        if (Global.GetScreenRatio() < 1.5f)
        {
            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                transform.position = new Vector3(87.1f, 12.2f, 437f);
                transform.localScale = new Vector3(0.84f, 0.96f, 1f);
                var tempScale = new Vector3(1.14f, 0.96f, 1f);
                _SoftText.gameObject.transform.localScale = tempScale;
                _HardText.gameObject.transform.localScale = tempScale;
                _Fuel.gameObject.transform.localScale = tempScale;
                _adSliderTop.gameObject.transform.localScale = tempScale;
            }
        }
        else if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            bgCurrency.transform.localScale = new Vector3(32f, 1.41f, 1f);
            separatorCurrency.transform.localPosition = new Vector3(-3.68f, 0f, -0.1f);
        }

    }

    public void Show()
    {
        gameObject.SetActive(true);
        if (fuelGroup != null)
        {
            fuelGroup.SetActive(ConfigurationManager.Instance.configuration.fuelAvailable);
        }

        if (!ConfigurationManager.Instance.configuration.fuelAvailable)
        {
            // Copies world position and scale from anchor transforms; the hard button takes only
            // the position.
            shopButton.position = noFuelShopButton.position;
            shopButton.localScale = noFuelShopButton.localScale;

            hardButton.position = noFuelHardButton.position;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateAll()
    {
        UpdateCurrency(CurrencyToUpdate.hard);
        UpdateCurrency(CurrencyToUpdate.soft);
        UpdateFuel();
    }

    public void UpdateCurrency(CurrencyToUpdate currToUpdate)
    {
        // Each test excludes only the other kind, so both refreshes both texts.
        if (currToUpdate != CurrencyToUpdate.hard)
        {
            // N0 adds group separators and no decimals, so 12345 shows as 12,345 in an English
            // culture.
            _SoftText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString("N0");
        }
        if (currToUpdate != CurrencyToUpdate.soft)
        {
            _HardText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString("N0");
        }
    }

    public void UpdateFuel()
    {
        if (Global.isUnlimited)
        {
            _Fuel.text = LocalizationManager.GetText("button_infinity");
            gasBar.SetValue(1);
        }
        else
        {
            _Fuel.text = Global.CurrentFuel + "/" + Global.MaxGasSize;
            // The float cast avoids integer division: 7 of 15 fills 0.467 of the bar instead of 0.
            gasBar.SetValue((float)Global.CurrentFuel / Global.MaxGasSize);
        }

        // The colour follows the stored fuel even in unlimited mode, where the text shows the
        // infinity label.
        if (Global.CurrentFuel >= Global.MaxGasSize)
        {
            _Fuel.color = maxGas;
        }
        else if (Global.CurrentFuel == 0)
        {
            _Fuel.color = noGas;
        }
        else
        {
            _Fuel.color = xGas;
        }

    }

}
