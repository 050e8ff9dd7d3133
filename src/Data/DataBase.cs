using UnityEngine;

namespace UnityGame.Data
{
    /// <summary>
    /// データの基底クラス
    /// </summary>
    public abstract class DataBase : ScriptableObject
    {
    }
}
