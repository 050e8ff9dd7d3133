/*
 * Loads the goods list from a JSON text asset on first access and keeps it.
 */
using LitJson;
using UnityEngine;
using UnityGame.App.Gacha;

namespace UnityGame.App.Network.Api
{
    /// <summary>ゴッズ一覧 (Resources/Data/PresentAssets.json)</summary>
    public static class PresentAssets
    {
        public class Present
        {
            public string Code;
            public string Name;
            public string Desc;
            public Rare Rare;
        }

        static Present[] _Presents;

        public static Present[] Presents
        {
            // Parsed once; later reads return the cached array.
            get { return _Presents ?? (_Presents = JsonMapper.ToObject<Present[]>(Resources.Load<TextAsset>("Data/PresentAssets").text)); }
        }
    }
}
