/// <summary>
/// The achievements that GameServices maps to the service's ids.
/// </summary>
public enum AchievID
{
    NewFace, ForceOfWill, SkilledTeam, BlackHorse, TWILIGHT, FootballLegent, FirstBonusBall,
    ThreeBalls, UnusualPrecission, WondrousPrecission, SoccerSniper, FirstBonusClock, ThreeClocks,
    QuickBoy, GoodReflex, PerfestReflex, QuickAsWind, QuickAsHurricane, DominatorOfClock, ImNew,
    SoccerBeginner, SoccerTrainee, SoccerExpert, GoodManager, SmartManager, PerfectManager,
    FacesCollector, OutfitCollector
}
