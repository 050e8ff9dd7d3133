/*
 * String constants from Bg through UI, gathered so that callers share one spelling of each name.
 */
namespace UnityGame.App
{
    public class Sorting
    {
        public const string Bg        = "Bg";
        public const string Default   = "Default";
        public const string Character = "Character";
        public const string Front     = "Front";
        public const string Effect    = "Effect";
        public const string UI        = "UI";
    }
}
