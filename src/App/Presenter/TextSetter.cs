/*
 * Fills a UI Text or a 3D TextMesh with a localized string looked up by its serialized key. For
 * each supported language it can also move the object and resize its font, using per-language
 * settings kept in the inspector. SetText runs once at Start: it turns the app language into a
 * Language value, applies that language's Setting when it is marked as set up, then fetches the
 * text from TextData. For a TextMesh, SetTextMesh strips <d>…</d> markers and spawns a child copy
 * whose text places a row of dots over the marked characters, padded with blanks so they line up.
 */
namespace UnityGame.App.Presenter
{
    using System;
    using System.Linq;
    using System.Text;
    using KoganeUnityLib;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityGame.App.Action;
    using UnityGame.Core;
    using UnityGame.Utility;

    public class TextSetter : MonoBehaviour
    {
        /// <summary>変数名</summary>
        [SerializeField] string _VariableName = "";

        /// <summary>
        /// _LanguageNum maps each app language onto one of these six values; Formosan is the slot
        /// used for Traditional Chinese.
        /// </summary>
        public enum Language
        {
            English,
            Japanese,
            Chinese,
            Formosan,
            French,
            Korean
        }

        /// <summary>
        /// Per-language layout override: SetText ignores _Position and _FontScale unless _SetUp is
        /// true, and _FontScale is used either as a TextMeshScalable scale or, truncated to int, as
        /// a Text font size.
        /// </summary>
        [Serializable]
        public class Setting
        {
            public bool _SetUp;
            public float _FontScale;
            public Vector2 _Position;
        }

        [HideInInspector]
        [SerializeField]
        private Language LanguageType;

        public const string KeyLanguage = "Language";

        /// <summary>Englishのフォントサイズと位置</summary>
        [HideInInspector]
        [SerializeField]
        private Setting _English = new Setting
        {
            _SetUp = false,
            _FontScale = 0f,
            _Position = Vector2.zero
        };

        /// <summary>Japaneseのフォントサイズと位置</summary>
        [HideInInspector]
        [SerializeField]
        private Setting _Japanese = new Setting
        {
            _SetUp = false,
            _FontScale = 0f,
            _Position = Vector2.zero
        };

        /// <summary>Chineseのフォントサイズと位置</summary>
        [HideInInspector]
        [SerializeField]
        private Setting _Chinese = new Setting
        {
            _SetUp = false,
            _FontScale = 0f,
            _Position = Vector2.zero
        };

        /// <summary>Formosanのフォントサイズと位置</summary>
        [HideInInspector]
        [SerializeField]
        private Setting _Formosan = new Setting
        {
            _SetUp = false,
            _FontScale = 0f,
            _Position = Vector2.zero
        };

        /// <summary>Frenchのフォントサイズと位置</summary>
        [HideInInspector]
        [SerializeField]
        private Setting _French = new Setting
        {
            _SetUp = false,
            _FontScale = 0f,
            _Position = Vector2.zero
        };

        /// <summary>Koreanのフォントサイズと位置</summary>
        [SerializeField]
        [HideInInspector]
        private Setting _Korean = new Setting
        {
            _SetUp = false,
            _FontScale = 0f,
            _Position = Vector2.zero
        };

        /// <summary>
        /// Suffix that TextData appends to every key, so with Japanese a key "Title" is read as
        /// "Title_jp"; Chinese and ChineseSimplified share "_cn", while English and any language
        /// not listed get an empty suffix and read the bare key.
        /// </summary>
        public static string LangCode
        {
            get
            {
                switch (AppLanguage.Language)
                {
                    case SystemLanguage.Japanese:
                        return "_jp";
                    case SystemLanguage.Chinese:
                    case SystemLanguage.ChineseSimplified:
                        return "_cn";
                    case SystemLanguage.ChineseTraditional:
                        return "_tw";
                    case SystemLanguage.French:
                        return "_fr";
                    case SystemLanguage.Korean:
                        return "_kr";
                }
                return "";
            }
        }

        /// <summary>
        /// 設定している言語パターンを返します
        /// </summary>
        /// <param name="lang">言語</param>
        Setting _LangSetting(Language lang)
        {
            switch (lang)
            {
                case Language.English:
                    return _English;
                case Language.Japanese:
                    return _Japanese;
                case Language.Chinese:
                    return _Chinese;
                case Language.Formosan:
                    return _Formosan;
                case Language.French:
                    return _French;
            }
            // Reached for Korean and for any value outside the five cases above.
            return _Korean;
        }

        private int _LanguageNum
        {
            get
            {
                // Mirrors the LangCode mapping so the layout Setting and the text suffix agree:
                // ChineseTraditional gives Formosan (suffix "_tw"), and anything unlisted gives
                // English (empty suffix).
                switch (AppLanguage.Language)
                {
                    case SystemLanguage.Japanese:
                        return (int)Language.Japanese;
                    case SystemLanguage.Chinese:
                    case SystemLanguage.ChineseSimplified:
                        return (int)Language.Chinese;
                    case SystemLanguage.ChineseTraditional:
                        return (int)Language.Formosan;
                    case SystemLanguage.French:
                        return (int)Language.French;
                    case SystemLanguage.Korean:
                        return (int)Language.Korean;
                    default:
                        return (int)Language.English;
                }
            }
        }

        void Awake()
        {
        }

        void Start()
        {
            // Text is set only once here; a later language change shows up only if SetText is
            // called again.
            SetText();
        }

        /// <summary>
        /// 決められた変数名のテキストを設定する
        /// </summary>
        public void SetText()
        {
            // Cast back from the int produced by _LanguageNum.
            Language language = (Language)_LanguageNum;
            
            // 言語別の設定
            if (_LangSetting(language)._SetUp)
            {
                // localPosition is assigned from a Vector2, so z becomes 0.
                transform.localPosition = _LangSetting(language)._Position;
                float fontScale = _LangSetting(language)._FontScale;
                // A TextMeshScalable takes the scale as a float; otherwise a UI Text is expected
                // and the value is truncated, e.g. 27.9 becomes font size 27.
                if (this.HasComponent<TextMeshScalable>())
                {
                    GetComponent<TextMeshScalable>().FontScale = fontScale;
                }
                else
                {
                    GetComponent<Text>().fontSize = (int)fontScale;
                }
            }

            // A missing key comes back empty, so the component is cleared rather than keeping its
            // previous text.
            string txt = TextData.Get(_VariableName);

            //更新
            if (gameObject.GetText())
            {
                // A UI Text takes the string as is, including any <d> markers; only the TextMesh
                // path interprets them.
                gameObject.GetText().text = txt;
            }
            else if (GetComponent<TextMesh>())
            {
                SetTextMesh(txt);
            }
        }

        /// <summary>
        /// Walks the string from one &lt;d&gt; to the next, building a second string with the same
        /// layout in which unmarked characters become blanks and marked ones become "・". Trace for
        /// "ab&lt;d&gt;cd&lt;/d&gt;": "ab" gives two half-width spaces and "cd" gives "・・", so the
        /// overlay reads "  ・・" and the main text becomes "abcd".
        /// </summary>
        void SetTextMesh(string org)
        {
            // Produces "</d>".
            string closeTag = "<d>".Insert(1, "/");

            //開始の<d>があったら
            int dotFirstIndex = org.IndexOf("<d>");
            // Without any <d> the string is shown unchanged and no overlay child is created.
            if (dotFirstIndex >= 0)
            {
                //空白追加用
                StringBuilder str = new StringBuilder();
                // Start of the not-yet-consumed part of org, while dotFirstIndex holds the
                // position of the next tag.
                int dotLastIndex = 0;
                // Shift_JIS byte count decides the blank width: characters that take two bytes
                // there, such as kana and kanji, get a full-width space so each blank takes about
                // the width of the character it stands for.
                Encoding sjisEnc = Encoding.GetEncoding("Shift_JIS");
                do
                {
                    //<d>だったら隠し対象の文字数分半角スペースを追加
                    string value = org.Substring(dotLastIndex, dotFirstIndex - dotLastIndex);
                    foreach (char s in value)
                    {
                        // Newlines are copied so the overlay keeps the same line breaks.
                        if (s.ToString() == "\n")
                        {
                            str.Append('\n');
                        }
                        else
                        {
                            // 2byteの場合全角スペース、1byteの場合半角スペース
                            str.Append(sjisEnc.GetByteCount(s.ToString()) == 2 ? '　' : ' ');
                        }
                    }
                    // Skip past the opening tag.
                    dotLastIndex = dotFirstIndex + "<d>".Length;
                    
                    //</d>タグを探す
                    dotFirstIndex = org.IndexOf(closeTag, dotLastIndex);

                    //</d>タグがない場合は右を終了
                    if (dotFirstIndex < 0)
                    {
                        // <d>タグを除いた文字列を表示させる
                        value = org.Substring(dotLastIndex, org.Length - dotLastIndex);
                        // An unclosed <d> treats the rest of the string as unmarked, so it becomes
                        // blanks and the loop ends.
                        foreach (char s in value)
                        {
                            if (s.ToString() == "\n")
                            {
                                str.Append('\n');
                            }
                            else
                            {
                                // 2byteの場合全角スペース、1byteの場合半角スペース
                                str.Append(sjisEnc.GetByteCount(s.ToString()) == 2 ? '　' : ' ');
                            }
                        }
                        break;
                    }

                    //</d>タグがあった場合それまでの文字を・に変換する
                    value = org.Substring(dotLastIndex, dotFirstIndex - dotLastIndex);
                    // One "・" per char of the marked span.
                    Enumerable.Range(0, value.Length).ToList().ForEach(x =>
                        {
                            str.Append("・");
                        });

                    // Continue after "</d>"; text after the last closing tag adds nothing to the
                    // overlay.
                    dotLastIndex = dotFirstIndex + closeTag.Length;
                    dotFirstIndex = org.IndexOf("<d>", dotLastIndex);
                }
                //以下、繰り返し
                while (dotFirstIndex >= 0);

                //・を乗せているtextパーツ生成
                GameObject obj = UnityEngine.Object.Instantiate(gameObject, transform);
                obj.name = "Dot";
                obj.transform.localScale = Vector3.one;
                // The copy is a child placed 6.5 local units above the original and keeps the
                // original's TextMesh settings, so the dots use the same font and size.
                obj.transform.localPosition = new Vector3
                {
                    x = 0f,
                    y = 6.5f,
                    z = 0f
                };
                // Removes the cloned TextSetter so the dot copy holds only the overlay text.
                Destroy(obj.GetComponent<TextSetter>());
                //足りないスペースをセット
                obj.GetComponent<TextMesh>().text = str.ToString();

                //<d>,</d>がない文字列を用意
                org = org.Replace("<d>", string.Empty);
                // The tags are stripped only now because the loop above found them by position in
                // the unmodified string.
                org = org.Replace(closeTag, string.Empty);

            }
            //テキストを入れる
            GetComponent<TextMesh>().text = org;
        }
    }
}
