using UnityEngine;

namespace UnityGame.App
{
    /// <summary>言語</summary>
    public static class AppLanguage
    {
        /// <summary>言語</summary>
        public static SystemLanguage Language => Application.systemLanguage;
    }
}
