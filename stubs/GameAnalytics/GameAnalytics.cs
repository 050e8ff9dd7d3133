// Stand-in for the GameAnalytics SDK (no analytics service here): prints each call with its values.
using System;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void Initialize() => Console.Out.WriteLine("GameAnalytics.Initialize");

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03) =>
            Console.Out.WriteLine($"GameAnalytics.NewProgressionEvent {progressionStatus} {progression01} {progression02} {progression03}");
    }
}
