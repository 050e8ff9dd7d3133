/*
 * Keeps a stack of loaded scene names on top of Unity's loader. A single change replaces the stack
 * and an additive change pushes onto it, while changing to a lower scene unloads the ones above
 * it. Parameters are stored per scene name for the target scene to read back with GetParam.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityGame.Core;

namespace UnityGame.App.Manager
{
    /// <summary>
    /// シーン遷移
    /// _SceneList: 読み込み中のシーン名 (先頭がベースのシーン)
    /// </summary>
    [UnityEngine.DisallowMultipleComponent]
    public class SceneManager : Singleton<SceneManager>
    {
        public List<string> _SceneList = new List<string>();

        private Dictionary<string, object> _Params = new Dictionary<string, object>();

        /// <summary>一番上のシーン名</summary>
        public string ActiveName => _SceneList.LastOrDefault();

        void Awake()
        {
            // Seeded with the scene that is active when this object wakes, so the first entry is
            // the base scene.
            _SceneList = new List<string> { UnityEngine.SceneManagement.SceneManager.GetActiveScene().name };
        }

        /// <summary>
        /// シーン変更
        /// isSingle: 全て入れ替える / false: 上に追加する
        /// </summary>
        public void Change(string name, bool isSingle = true, object param = null)
        {
            // Example: with Title, Menu and Shop loaded, Change("Title") unloads Menu and Shop and
            // keeps Title and its parameter. Changing to the top scene itself falls through and
            // reloads it.
            int below = _SceneList.IndexOf(name);
            if (isSingle && below >= 0 && below < _SceneList.Count - 1)
            {
                // 下にあるシーンへ戻る: 上のシーンを閉じる
                _SceneList.Skip(below + 1).ToList().ForEach(x => UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(x));
                _SceneList.RemoveRange(below + 1, _SceneList.Count - below - 1);
                return;
            }
            if (isSingle)
            {
                _SceneList.Clear();
                _Params.Clear();
            }
            _SceneList.Add(name);
            _Params[name] = param;
            UnityEngine.SceneManagement.SceneManager.LoadScene(name, isSingle ? LoadSceneMode.Single : LoadSceneMode.Additive);
        }

        /// <summary>
        /// ベースのシーンを読み直す
        /// </summary>
        public void Reload()
        {
            // Clearing first makes IndexOf miss, so Change reloads instead of returning early. The
            // parameter is read before Change clears the table.
            string name = _SceneList.First();
            _SceneList.Clear();
            Change(name, true, GetParam(name));
        }

        /// <summary>
        /// シーンに渡したパラメータ
        /// </summary>
        public object GetParam(string sceneName) => _Params.TryGetValue(sceneName, out object param) ? param : null;
    }
}
