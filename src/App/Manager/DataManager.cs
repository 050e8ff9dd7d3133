/*
 * Holds the stage and shop data assets that other code assigns, reachable through the singleton.
 */
using UnityGame.Core;
using UnityGame.Data;

namespace UnityGame.App.Manager
{
    /// <summary>
    /// データ参照
    /// </summary>
    [UnityEngine.DisallowMultipleComponent]
    public class DataManager : Singleton<DataManager>
    {
        public DataStage _DataStage;
        public DataShop _DataShop;
    }
}
