/// <summary>
/// GameObject拡張クラス
/// </summary>
namespace UnityGame.Core
{
    using UnityEngine;
    using UnityEngine.UI;

    public static class GameObjectExtension
    {
        /// <summary>
        /// 指定した名前のGameObjectを検索
        /// </summary>
        /// <param name="parent">検索対象</param>
        /// <param name="name">探す子供のGameObjectの名前</param>
        /// <returns></returns>
        /// NOTE: 子以下の階層も含めて探索する
        public static GameObject FindObject(this GameObject parent, string name)
        {
            var transform = parent.GetComponentsInChildren<Transform>(true);
            foreach (var t in transform)
            {
                if (t.name == name)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// 指定した名前のGameObjectを検索
        /// </summary>
        /// <param name="parent">検索対象</param>
        /// <param name="name">探す子供のGameObjectの名前</param>
        /// <returns></returns>
        /// NOTE: 直下の階層から探索する
        public static GameObject FindEx(this GameObject parent, string name) =>
            parent.transform.Find(name)?.gameObject;

        /// <summary>
        /// 指定したレイヤー番号を設定
        /// NOTE: 子以下の階層もまとめて設定
        /// </summary>
        /// <param name="gameObject">対象のGameObject</param>
        /// <param name="layerNo">レイヤー番号</param>
        public static void SetLayer(this GameObject gameObject, int layerNo)
        {
            gameObject.layer = layerNo;
            foreach (Transform child in gameObject.transform)
            {
                // 再帰的対応
                SetLayer(child.gameObject, layerNo);
            }
        }

        /// <summary>
        /// setActive子要素専用
        /// NOTE: 再帰的にいかない
        /// </summary>
        /// <param name="gameObject">対象のGameObject</param>
        /// <param name="actived">falseのみ専用</param>
        public static void SetActiveChild(this GameObject gameObject, bool actived)
        {
            foreach (Transform child in gameObject.transform)
            {
                child.gameObject.SetActive(actived);
            }
        }

        /// <summary>
        /// RectTransform状態を取得します
        /// </summary>
        /// <param name="go">対象のGameObject</param>
        public static RectTransform GetRectTransform(this GameObject go) => go.GetComponent<RectTransform>();

        /// <summary>
        /// Image状態を取得します
        /// </summary>
        /// <param name="go">対象のGameObject</param>
        public static Image GetImage(this GameObject go) => go.GetComponent<Image>();

        /// <summary>
        /// Button状態を取得します
        /// </summary>
        /// <param name="go">対象のGameObject</param>
        public static Button GetButton(this GameObject go) => go.GetComponent<Button>();

        /// <summary>
        /// Text状態を取得します
        /// NOTE: 子要素は対象外
        /// </summary>
        /// <param name="go">対象のGameObject</param>
        public static Text GetText(this GameObject go) => go.GetComponent<Text>();

        /// <summary>
        /// Text状態を取得します
        /// NOTE: 活性に関わらず子要素も含む
        /// <param name="go">対象のGameObject</param>
        /// </summary>
        public static Text GetChildText(this GameObject go) => go.GetComponentInChildren<Text>(true);
        
        /// <summary>
        /// Rigidbody状態を取得します
        /// </summary>
        /// <param name="go">対象のGameObject</param>
        public static Rigidbody GetRigidbody(this GameObject go) => go.GetComponent<Rigidbody>();

        /// <summary>
        /// Rigidbody状態を取得します
        /// </summary>
        /// <param name="go">対象のGameObject</param>
        public static Rigidbody2D GetRigidbody2D(this GameObject go) => go.GetComponent<Rigidbody2D>();
        
        public static SpriteRenderer GetSpriteRenderer(this GameObject go) => go.GetComponent<SpriteRenderer>();
    }
}
