/*
 * Loads one JSON table of localized strings and serves it through the static Get, which reads each
 * key with the language suffix added.
 */
namespace UnityGame.Utility
{
    using System;
    using System.Collections.Generic;
    using LitJson;
    using UnityEngine;
    /// <summary>
    /// テキスト情報格納クラス
    /// </summary>
    public class TextData : MonoBehaviour
    {
        /// <summary>JsonFormat</summary>
        private class JsonFormat
        {
            public Dictionary<string, string> Text { get; set; } = new Dictionary<string, string>();
        }
        /// <summary>インスタンス</summary>
        private static TextData _Instance = null;

        /// <summary>json保持</summary>
        private static JsonFormat _Data = null;

        /// <summary>選択中の言語</summary>
        private static string _LanguageCode = "";

        /// <summary>Jsonの本体TextAsset</summary>
        [SerializeField] TextAsset _Json;
        public static Font Font => _FontAsset?.Data;

        private static FontAsset _FontAsset = null;

        public static bool IsInstancing => _Instance != null;

        /// <summary>
        /// 初期化
        /// </summary>
        void Awake()
        {
            #region シングルトン
            // Only the first instance registers; any later copy destroys its GameObject.
            if (_Instance != null)
            {
                Destroy(gameObject);
                return;
            }
            _Instance = this;
            #endregion
            // _Data is static, so the first JSON parsed stays in use for every later lookup.
            if (_Data == null)
            {
                _Data = JsonMapper.ToObject<JsonFormat>(_Json.text);
            }
            // The suffix is fixed here at Awake, and Get keeps using it until this line runs
            // again.
            _LanguageCode = App.Presenter.TextSetter.LangCode;
        }

        /// <summary>
        /// 設定したテキスト情報を取得する
        /// </summary>
        public static string Get(string name)
        {
            if (_Data == null) { return string.Empty; }
            // Get("Title") with code "_jp" reads "Title_jp"; a missing key or an unloaded table
            // returns an empty string.
            if (!_Data.Text.ContainsKey(name + _LanguageCode))
            {
                return "";
            }
            return ReplaceEnterCode(_Data.Text[name + _LanguageCode]);
        }

        /// <summary>
        /// テキスト情報内の改行文字対応
        /// </summary>
        private static string ReplaceEnterCode(string org)
        {
            // Entries store line breaks as a backslash followed by n, and these become real
            // newlines.
            return org.Replace("\\n", "\n");
        }
    }
}
