/// <summary>
/// Selects the Lang field that GetLocalizedString shows; one value per field, in the order of its
/// switch.
/// </summary>
public enum LocalizedString
{
    logIn, loading, dailyRewards, claim, extraCar, followUs, get100, settings, play, music, sound,
    graphics, steer, acceleration, doubleCash, doublesEarnedCash, noMoreAds, doubleCashNoAds,
    watchMovie, get800, upgrades, speed, steeringCapital, brakingCapital, paint, tires, speedAcc,
    steering, braking, choose, oneLine, twoLine, timeChallenge, freeMode, dailyQuest, bestScore,
    freeModeCapital, trafficDensity, ok, back, locations, suburbs, desert, snow, nightCity,
    rememberBrake, over100text, continueText, combo, tutorial, followIntructions, options, restart,
    mainMenu, lights, horn, congratulations, nearHits, score, overallDistance, over100Speed,
    wrongWay, total, doubleCashNoAdsForever, doubleCashNow, watchVideo, extraCash, twitScore,
    andGet200, restartCapital, garage, newRecord, twitterSharingFailed, ridingOver100
}
