/// <summary>
/// The leaderboards that GameServices maps to the service's ids.
/// </summary>
public enum LeaderboardID
{
    empty_id
}
