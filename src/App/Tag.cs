/*
 * String constants for tags and object paths. The top-level fields are tag names. The nested
 * classes hold slash-separated paths grouped by screen.
 */
namespace UnityGame.App
{
    public static class Tag
    {
        /// <summary>
        /// Maps to Unity's built-in Untagged tag, which every new GameObject carries.
        /// </summary>
        public const string Unknown   = "Untagged";
        /// <summary>
        /// Unity's built-in MainCamera tag, the one Camera.main looks for.
        /// </summary>
        public const string Camera    = "MainCamera";
        public const string Ground    = "Ground";
        public const string Vehicle   = "Vehicle";
        public const string Gimmick   = "Gimmick";
        public const string Dead      = "Dead";
        public const string Goal      = "Goal";
        public const string Hide      = "Hide";
        public const string Mushroom  = "Mushroom";
        public const string Machine   = "Machine";
        public const string Stage     = "Stage";
        
        public const string Player      = "Player";
        public const string PlayerDummy = "PlayerDummy";
        
        public const string Gacha      = "Gacha";
        public const string Bonus      = "Bonus";
        public const string Collection = "Collection";
        public const string Vip        = "Vip";
        public const string Campaign = "Campaign";
        public const string Share      = "Share";
        public const string Enemy      = "Enemy";
        public const string Turn       = "Turn";
        public const string StarCoin   = "StarCoin";
        
        public class Top
        {
            private const string Prefix = "Top/";
            /// <summary>
            /// Each value is the group's Prefix text followed by a child name: Top/ plus Logo gives
            /// Top/Logo.
            /// </summary>
            public const string Logo = "Top/Logo";
        }

        public class Canvas
        {
            private const string Prefix = "Canvas/";
            public const string Root = "Canvas/Root";
            public const string Hud  = "Canvas/Hud";
        }

        public class GameClear
        {
            private const string Prefix = "GameClear/";
            /// <summary>
            /// The same pattern as above: GameClear/ followed by Root, Back, Next or Twitter.
            /// </summary>
            public const string Root    = "GameClear/Root";
            public const string Back    = "GameClear/Back";
            public const string Next    = "GameClear/Next";
            public const string Twitter = "GameClear/Twitter";
        }

        public class GameOver
        {
            private const string Prefix = "GameOver/";
            public const string Root = "GameOver/Root";
        }
    }
}
