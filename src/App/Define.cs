/*
 * Game-wide constants: coin amounts, stage and review counts, counts grouped under Define.Ad, and
 * item code strings.
 */
namespace UnityGame.App
{
    public static class Define
    {
        public const int InitialSetCoin = 150;
        public const int HintSetCoin = 100;
        
        public class Ad
        {
            public const int InterstitialHubCount = 2;
            public const int InterstitialGameOverCount = 4;
            public const int InterstitialGameClearCount = 2;
        }
        
        public const int InitialReleaseStageCount = 3;
        public const int ClearReleaseStageCount = 3;
        public const int ReviewClearCount = 5;
        
        /// <summary>
        /// True for every level number above 3. For example, 4 gives true, while 3 and below give
        /// false.
        /// </summary>
        public static bool DisableAdInterstitial(int levelNo) => levelNo > 3;

        public const string CodeVoiceimage = "voiceimage";
        public const string CodeMedal = "medal";
        public const string CodeTicketNormal = "ticket_normal";
        public const string CodeTicketGold = "ticket_gold";
        public const string CodeTicketExchange = "ticket_exchange";
    }
}
