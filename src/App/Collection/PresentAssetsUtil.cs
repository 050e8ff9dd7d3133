/*
 * Looks up an entry in PresentAssets.Presents by its code and returns its description or its name,
 * or null when no entry's Code matches.
 */
using System.Linq;
using UnityEngine;
using UnityGame.App.Network.Api;

namespace UnityGame.App.Collection
{
    public class PresentAssetsUtil
    {
        /// <summary>ゴッズの説明を取得する</summary>
        public static string GetDescription(string code)
        {
            // Find returns the first match, so when codes repeat the earlier entry wins.
            return PresentAssets.Presents
                        .ToList().Find(d => d.Code.Equals(code))?.Desc;
        }
        /// <summary>ゴッズの名称を取得する</summary>
        public static string GetName(string code)
        {
            return PresentAssets.Presents
                        .ToList().Find(d => d.Code.Equals(code))?.Name;
        }
    }
}
