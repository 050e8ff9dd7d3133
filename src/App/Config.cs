/*
 * Static bool flags shared across the app. Each starts false until it is set.
 */
namespace UnityGame.App
{
    public static class Config
    {
        public static bool IsCheckVersion;
        public static bool IsOnceRun;
        public static bool IsShowGameCampaign;
    }
}
