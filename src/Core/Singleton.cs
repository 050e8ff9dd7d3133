/*
 * Lets a MonoBehaviour type T be reached through a static Instance that finds one T in the loaded
 * scene and caches it.
 */
using UnityEngine;

namespace UnityGame.Core
{
    /// <summary>
    /// シーン内に１つ配置するMonoBehaviourの基底クラス
    /// Instance: シーン上で生きているTのインスタンス
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _Instance = null;

        public static T Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = FindObjectOfType<T>();
                }
                // A destroyed object compares equal to null here, so callers get plain null rather
                // than a destroyed reference.
                return _Instance == null ? null : _Instance;
            }
        }
    }
}
