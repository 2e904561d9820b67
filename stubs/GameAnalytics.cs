// Stand-in for the GameAnalytics SDK: progression events are printed on the console, not sent.
namespace GameAnalyticsSDK;

public enum GAProgressionStatus
{
    Complete
}

public static class GameAnalytics
{
    public static void Initialize()
    {
    }

    public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01) =>
        System.Console.WriteLine("analytics: " + progressionStatus + " " + progression01);
}
