/*
 * Holds every UI string as a public field with an English default and exposes a lazily created
 * singleton filled from an XML resource for the device language. On first access, instance asks
 * Android's java.util.Locale for the default language code, and LoadXML deserializes the resource
 * lang.<code>, falling back to lang.en when that asset is missing. XmlSerializer maps child
 * elements under the root "strings" to the public fields by name, so fields the file lacks keep
 * the defaults written here. _instance is never reset here, so the language stays fixed after the
 * first access.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// XmlRoot names the root element the serializer expects; a file whose root differs fails to
/// deserialize.
/// </summary>
[XmlRoot("strings")]
public class Lang
{
    /// <summary>
    /// instance ignores this key and uses only the device locale.
    /// </summary>
    public const string PREFS_USER_LANG_CODE = "UserLanguage";
    /// <summary>
    /// Base of the resource name; LoadXML appends "." and the language code, giving for example
    /// "lang.de" for German.
    /// </summary>
    private const string XML_FILE_NAME = "lang";

    #region Fields
    public static Lang instance
    {
        get
        {
            if (_instance == null)
            {
                // Android JNI call: Locale.getDefault().getLanguage() returns a lowercase code
                // such as "en" or "fr".
                AndroidJavaObject javaLocale = new AndroidJavaClass("java.util.Locale").CallStatic<AndroidJavaObject>("getDefault");
                string currentLangCode = javaLocale.Call<string>("getLanguage");
                _instance = LoadXML(currentLangCode);
            }

            return _instance;
        }
    }
   
    private static Lang _instance;
   
    /// <summary>
    /// Each default is used whenever the XML has no element named like the field.
    /// </summary>
    public string logIn = "log in";
    public string loading = "LOADING";
    public string dailyRewards = "DAILY REWARDS";
    public string claim = "CLAIM";
    public string extraCar = "EXTRA CAR";
    public string adCash = "ADD CASH";

    public string followUs = "FOLLOW US AND";
    public string get100 = "GET  1 000";

    public string settings = "SETTINGS";
    public string play = "PLAY";
    public string music = "Music";
    public string sound = "Sound";
    public string graphics = "Graphics";
    public string steer = "Steer";
    public string acceleration = "Acceleration";

    public string doubleCash = "DOUBLE CASH";
    public string doublesEarnedCash = "doubles earned cash";
    public string noMoreAds = "no more ads";
    public string doubleCashNoAds = "Double cash & no ads!";
    public string watchMovie = "WATCH MOVIE";
    public string get800 = "GET 800";

    public string upgrades = "UPGRADES";
    public string speed = "SPEED";
    public string steeringCapital = "STEERING";
    public string brakingCapital = "BRAKING";
    public string paint = "PAINT";
    public string tires = "TIRES";
    public string speedAcc = "Speed/Acc.";
    public string steering = "Steering";
    public string braking = "Braking";
    public string choose = "CHOOSE";

    public string oneLine = "One Line\nDrive";
    public string twoLine = "Two Line\nDrive";
    public string timeChallenge = "Time Challenge";
    public string freeMode = "Free Mode";
    public string dailyQuest = "Daily Quest";
    public string bestScore = "best score";

    public string freeModeCapital = "FREE MODE";
    public string trafficDensity = "Traffic density";
    public string ok = "OK";
    public string back = "BACK";

    public string locations = "LOCATIONS";
    public string suburbs = "SUBURBS";
    public string desert = "DESERT";
    public string snow = "SNOW";
    public string nightCity = "NIGHT CITY";

    public string rememberBrake = "REMEMBER TO\nUSE BRAKE";
    public string over100text = "WHEN YOU'RE RIDING ABOVE 100 KM/H\nYOU WILL GET ADDITIONAL POINTS\nBY RIDING NEAR TRAFFIC CARS.";

    public string continueText = "CONTINUE";
    public string combo = "COMBO";
    public string tutorial = "TUTORIAL";
    public string followIntructions = "FOLLOW THE INSTRUCTIONS";

    public string options = "OPTIONS";
    public string restart = "RESTART";
    public string mainMenu = "MAIN MENU";
    public string lights = "LIGHTS";
    public string horn = "HORN";

    public string congratulations = "CONGRATULATIONS!";
    public string nearHits = "NEAR HITS";
    public string score = "SCORE";
    public string overallDistance = "OVERALL DISTANCE";
    public string over100Speed = "OVER 100 KM/H";
    public string wrongWay = "WRONG WAY";
    public string total = "TOTAL";

    public string doubleCashNoAdsForever = "DOUBLE CASH FOREVER\n+ NO ADS";
    public string doubleCashNow = "DOUBLE CASH NOW";
    public string watchVideo = "WATCH VIDEO";
    public string extraCash = "EXTRA CASH";
    public string twitScore = "TWEET SCORE";
    public string andGet200 = "AND GET 200";
    public string restartCapital = "RESTART";
    public string garage = "GARAGE";
    public string newRecord = "NEW RECORD";
    public string twitterSharingFailed = "TWITTER SHARING FAILED.\nPLEASE TRY AGAIN LATER.\nBY RIDING NEAR TRAFFIC CARS.";
    public string ridingOver100 = "WHEN YOU'RE RIDING ABOVE 100 KM/H\nYOU WILL GET ADDITIONAL POINTS";

    public string tilt = "tilt";
    public string buttons = "buttons";
    public string swipe = "swipe";
    public string manual = "manual";
    public string auto = "auto";

    public string off = "OFF";
    public string on = "ON";

    public string andGet500 = "AND GET 500";
    public string noAdsForever = "NO ADS FOREVER";
    public string doubleCashForever = "DOUBLE CASH FOREVER";
    public string noInternet = "NO INTERNET";
    public string noVideoAvailable = "NO VIDEO AVAILABLE";

    public string holdToAccelerate = "HOLD TO\nACCELERATE";
    public string holdToSlowDown = "HOLD TO\nSLOW DOWN";
    public string swipeToTurn = "SWIPE TO\nTURN THE CAR";
    public string pressToTurnLeft = "PRESS TO\nTURN LEFT";
    public string pressToTurnRight = "PRESS TO\nTURN RIGHT";

    public string youNeed = "You need";
    public string doYouWant = "Do you want to";
    public string day = "Day";
    public string awesomeCar = "THIS CAR IS ALREADY AWESOME!";
    public string unlockCar = "UNLOCK THIS CAR ON THE 5TH DAY IN DAILY REWARDS";
    public string lv = "LV.";

    #endregion

    #region XML Save/Load

    private static Lang LoadXML(string langCode)
    {
        // Resources.Load takes a path inside a Resources folder without the file extension, so the
        // asset is stored as lang.<code> with a text extension such as .xml.
        TextAsset textAsset = Resources.Load<TextAsset>(XML_FILE_NAME + "." + langCode);
        if (textAsset == null)
            textAsset = Resources.Load<TextAsset>(XML_FILE_NAME + ".en");

        StringReader reader = new StringReader(textAsset.text);
        XmlSerializer serializer = new XmlSerializer(typeof(Lang));

        // Deserialize builds a new Lang through the parameterless constructor, so the field
        // initializers run first and only elements present in the file overwrite them.
        var lang = serializer.Deserialize(reader) as Lang;

        reader.Close();

        return lang;
    }

    private void SaveXML()
    {
    }
    #endregion
}
