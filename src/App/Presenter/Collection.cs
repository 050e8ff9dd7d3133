/*
 * Runs the collection screen. On start it reads the parameter passed to its own scene; when that
 * is a DefaultOpenData, it fills in the name and description for that code and shows the entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App.Collection;
using UnityGame.App.Manager;
using UnityGame.Core;

namespace UnityGame.App.Presenter
{
    /// <summary>
    /// コレクション画面 ("Collection"タグ)
    /// シーン遷移のパラメータで指定されたゴッズを開く
    /// </summary>
    public class Collection : MonoBehaviour
    {
        public class DefaultOpenData
        {
            public string Code { get; set; }
        }

        [SerializeField]
        private GameObject _Entry;
        [SerializeField]
        private Text _TextName;
        [SerializeField]
        private Text _TextDesc;

        private void Start()
        {
            // Looked up by this object's scene name, the same key that Change stored. With no
            // SceneManager or a parameter of another type, the entry stays closed.
            DefaultOpenData data = SceneManager.Instance?.GetParam(gameObject.scene.name) as DefaultOpenData;
            if (data != null)
            {
                SetDefaultOpen(data.Code);
            }
        }

        /// <summary>ゴッズを開く</summary>
        public void SetDefaultOpen(string code)
        {
            _TextName.text = PresentAssetsUtil.GetName(code);
            _TextDesc.text = PresentAssetsUtil.GetDescription(code);
            _Entry.SetActive(true);
        }
    }
}
