namespace UnityGame.Utility
{
    using UnityEngine;

    /// <summary>
    /// 汎用処理
    /// </summary>
    public static class Utility
    {
        /// <summary>0～max-1の乱数</summary>
        public static int GetRandom(int max) => Random.Range(0, max);

        /// <summary>min～max-1の乱数</summary>
        public static int GetRandom(int min, int max) => Random.Range(min, max);

        /// <summary>何もしない</summary>
        public static void Nothing()
        {
        }

        /// <summary>保存領域のパス</summary>
        public static string GetPath(string path) => System.IO.Path.Combine(Application.persistentDataPath, path);
    }
}
