/*
 * Puts one localized string into the TextMesh on the same GameObject, chosen by the
 * LocalizedString value set in the inspector and read from the Lang singleton. Awake does the
 * lookup, and with initializeOnEnable set, OnEnable repeats it each time the object is enabled.
 * The first access to Lang.instance anywhere loads the language file; later lookups reuse that
 * cached instance. Any LocalizedString value without a case below throws, so a new enum member
 * needs both a case here and a Lang field.
 */
using UnityEngine;

/// <summary>
/// RequireComponent makes Unity add a TextMesh along with this component, so GetComponent in Awake
/// finds one.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class GetLocalizedString : MonoBehaviour
{
    /// <summary>
    /// Selects which Lang field Awake copies into the TextMesh.
    /// </summary>
    public LocalizedString text;
    /// <summary>
    /// When true, the text is looked up again on every enable, not only once at Awake.
    /// </summary>
    public bool initializeOnEnable;

    void OnEnable()
    {
        // On the first activation Unity calls Awake before OnEnable, so with this flag the lookup
        // runs twice then; calling Awake here is an ordinary method call.
        if (initializeOnEnable)
            Awake();
    }

    void Awake()
    {
        TextMesh textMesh = GetComponent<TextMesh>();
        // Each case copies the Lang field of the same name, and the first use of Lang.instance
        // triggers the XML load.
        switch (text)
        {
            case LocalizedString.logIn: textMesh.text = Lang.instance.logIn; break;
            case LocalizedString.loading: textMesh.text = Lang.instance.loading; break;
            case LocalizedString.dailyRewards: textMesh.text = Lang.instance.dailyRewards; break;
            case LocalizedString.claim: textMesh.text = Lang.instance.claim; break;
            case LocalizedString.extraCar: textMesh.text = Lang.instance.extraCar; break;
            case LocalizedString.followUs: textMesh.text = Lang.instance.followUs; break;
            case LocalizedString.get100: textMesh.text = Lang.instance.get100; break;
            case LocalizedString.settings: textMesh.text = Lang.instance.settings; break;
            case LocalizedString.play: textMesh.text = Lang.instance.play; break;
            case LocalizedString.music: textMesh.text = Lang.instance.music; break;
            case LocalizedString.sound: textMesh.text = Lang.instance.sound; break;
            case LocalizedString.graphics: textMesh.text = Lang.instance.graphics; break;
            case LocalizedString.steer: textMesh.text = Lang.instance.steer; break;
            case LocalizedString.acceleration: textMesh.text = Lang.instance.acceleration; break;
            case LocalizedString.doubleCash: textMesh.text = Lang.instance.doubleCash; break;
            case LocalizedString.doublesEarnedCash: textMesh.text = Lang.instance.doublesEarnedCash; break;
            case LocalizedString.noMoreAds: textMesh.text = Lang.instance.noMoreAds; break;
            case LocalizedString.doubleCashNoAds: textMesh.text = Lang.instance.doubleCashNoAds; break;
            case LocalizedString.watchMovie: textMesh.text = Lang.instance.watchMovie; break;
            case LocalizedString.get800: textMesh.text = Lang.instance.get800; break;
            case LocalizedString.upgrades: textMesh.text = Lang.instance.upgrades; break;
            case LocalizedString.speed: textMesh.text = Lang.instance.speed; break;
            // Capitalized pairs such as steering and steeringCapital are separate Lang fields, so
            // each can be translated on its own.
            case LocalizedString.steeringCapital: textMesh.text = Lang.instance.steeringCapital; break;
            case LocalizedString.brakingCapital: textMesh.text = Lang.instance.brakingCapital; break;
            case LocalizedString.paint: textMesh.text = Lang.instance.paint; break;
            case LocalizedString.tires: textMesh.text = Lang.instance.tires; break;
            case LocalizedString.speedAcc: textMesh.text = Lang.instance.speedAcc; break;
            case LocalizedString.steering: textMesh.text = Lang.instance.steering; break;
            case LocalizedString.braking: textMesh.text = Lang.instance.braking; break;
            case LocalizedString.choose: textMesh.text = Lang.instance.choose; break;
            case LocalizedString.oneLine: textMesh.text = Lang.instance.oneLine; break;
            case LocalizedString.twoLine: textMesh.text = Lang.instance.twoLine; break;
            case LocalizedString.timeChallenge: textMesh.text = Lang.instance.timeChallenge; break;
            case LocalizedString.freeMode: textMesh.text = Lang.instance.freeMode; break;
            case LocalizedString.dailyQuest: textMesh.text = Lang.instance.dailyQuest; break;
            case LocalizedString.bestScore: textMesh.text = Lang.instance.bestScore; break;
            case LocalizedString.freeModeCapital: textMesh.text = Lang.instance.freeModeCapital; break;
            case LocalizedString.trafficDensity: textMesh.text = Lang.instance.trafficDensity; break;
            case LocalizedString.ok: textMesh.text = Lang.instance.ok; break;
            case LocalizedString.back: textMesh.text = Lang.instance.back; break;
            case LocalizedString.locations: textMesh.text = Lang.instance.locations; break;
            case LocalizedString.suburbs: textMesh.text = Lang.instance.suburbs; break;
            case LocalizedString.desert: textMesh.text = Lang.instance.desert; break;
            case LocalizedString.snow: textMesh.text = Lang.instance.snow; break;
            case LocalizedString.nightCity: textMesh.text = Lang.instance.nightCity; break;
            // Strings containing \n, such as rememberBrake, render on several lines in a TextMesh.
            case LocalizedString.rememberBrake: textMesh.text = Lang.instance.rememberBrake; break;
            case LocalizedString.over100text: textMesh.text = Lang.instance.over100text; break;
            case LocalizedString.continueText: textMesh.text = Lang.instance.continueText; break;
            case LocalizedString.combo: textMesh.text = Lang.instance.combo; break;
            case LocalizedString.tutorial: textMesh.text = Lang.instance.tutorial; break;
            case LocalizedString.followIntructions: textMesh.text = Lang.instance.followIntructions; break;
            case LocalizedString.options: textMesh.text = Lang.instance.options; break;
            case LocalizedString.restart: textMesh.text = Lang.instance.restart; break;
            case LocalizedString.mainMenu: textMesh.text = Lang.instance.mainMenu; break;
            case LocalizedString.lights: textMesh.text = Lang.instance.lights; break;
            case LocalizedString.horn: textMesh.text = Lang.instance.horn; break;
            case LocalizedString.congratulations: textMesh.text = Lang.instance.congratulations; break;
            case LocalizedString.nearHits: textMesh.text = Lang.instance.nearHits; break;
            case LocalizedString.score: textMesh.text = Lang.instance.score; break;
            case LocalizedString.overallDistance: textMesh.text = Lang.instance.overallDistance; break;
            case LocalizedString.over100Speed: textMesh.text = Lang.instance.over100Speed; break;
            case LocalizedString.wrongWay: textMesh.text = Lang.instance.wrongWay; break;
            case LocalizedString.total: textMesh.text = Lang.instance.total; break;
            case LocalizedString.doubleCashNoAdsForever: textMesh.text = Lang.instance.doubleCashNoAdsForever; break;
            case LocalizedString.doubleCashNow: textMesh.text = Lang.instance.doubleCashNow; break;
            case LocalizedString.watchVideo: textMesh.text = Lang.instance.watchVideo; break;
            case LocalizedString.extraCash: textMesh.text = Lang.instance.extraCash; break;
            case LocalizedString.twitScore: textMesh.text = Lang.instance.twitScore; break;
            case LocalizedString.andGet200: textMesh.text = Lang.instance.andGet200; break;
            case LocalizedString.restartCapital: textMesh.text = Lang.instance.restartCapital; break;
            case LocalizedString.garage: textMesh.text = Lang.instance.garage; break;
            case LocalizedString.newRecord: textMesh.text = Lang.instance.newRecord; break;
            case LocalizedString.twitterSharingFailed: textMesh.text = Lang.instance.twitterSharingFailed; break;
            case LocalizedString.ridingOver100: textMesh.text = Lang.instance.ridingOver100; break;
            // Reached for any enum value without a case; the exception leaves the text as set in
            // the scene.
            default: throw new System.Exception("Unknown enum value, make sure you've properly implemented all texts!");
        }
    }
}
