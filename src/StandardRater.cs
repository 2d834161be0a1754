/*
 * Supplies the base rater with callbacks for the session count, the game count, whether the window
 * can appear, and how to show it. Analytics reports are accepted but ignored.
 */
using UnityEngine;
using MIVEFEN.Rater.Standard;

public class StandardRater : StandardRaterBase<StandardRater>
{
    public override void Init()
    {
        // The lambdas read SessionInfo on each call, so the base sees current counts rather than
        // values frozen at Init.
        Init(() => SessionInfo.Session,
            () => SessionInfo.GameCounter,
            () => CanShowRaterWindow(),
            () => ShowRaterWindow()
            );

        SetAnalyticsAction(ReportToAnalytics);
    }

    private bool CanShowRaterWindow()
    {
        // Showing is possible only when a RaterManager exists and has its window assigned.
        return RaterManager.instance != null && RaterManager.instance.raterWindow != null;
    }

    private void ShowRaterWindow()
    {
        RaterManager.instance.raterWindow.SetActive(true);
    }

    private void ReportToAnalytics(string category, string action)
    {
    }
}
