/*
 * Builds the shop screen. It shows the saved coin count and keeps it current, and it places one
 * item in a three-column grid for each shop entry that has saved state. It sizes the scroll
 * content to fit the rows. The back button goes to the first scene in the scene manager's list,
 * showing the rectangle ad first when that name contains Stage.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Ad;
using UnityGame.App.Presenter;
using KoganeUnityLib;
using UnityGame.Core;
using UnityGame.Core.UI;
using UnityGame.App.Manager;
using SceneManager=UnityGame.App.Manager.SceneManager;
using UnityGame.Utility;

namespace UnityGame.App.Scene
{
    public class Shop : Base
    {
        [SerializeField]
        private Button _BtnBack;
        [SerializeField]
        private Text _TextCoin;
        [SerializeField]
        private GameObject _PrefabItem;
        [SerializeField]
        private RectTransform _Content;

        public List<ShopSelectItem> _ItemList { get; private set; } = new List<ShopSelectItem>();

        public const float TopOffsetY = 40;

        Vector2 GridSpace = new Vector2(70, 100);

        void Start()
        {
            // The ad stays hidden in the shop; the back button brings it back only when returning
            // to a Stage scene.
            AdRectangle.Hide();

            _TextCoin.text = string.Format("{0}", SaveManager.Instance.Game.Coin);

            List<Data.DataShop.Data> shopList = Manager.DataManager.Instance._DataShop.Order;
            List<SaveManager.ShopData> saveShop = SaveManager.Instance.Game.Shop;
            Vector2 itemSize = _PrefabItem.GetComponent<RectTransform>().sizeDelta;

            shopList.ForEach((data, i) =>
            {
                // Entries without a saved record are skipped, but i still advances, so their grid
                // cell stays empty and later items do not shift up.
                if (saveShop.Exists(c => c.Index == (int)data.Type))
                {
                    SaveManager.ShopData saveData = saveShop.Find(c => c.Index == (int)data.Type);
                    ShopSelectItem item = GameObject.Instantiate(_PrefabItem, _Content).GetComponent<ShopSelectItem>();
                    RectTransform rt = item.GetComponent<RectTransform>();

                    // 列に応じて横位置を決める
                    float posX = (i % 3 == 0 ? -(itemSize.x + GridSpace.x) :
                        i % 3 == 1 ? 0 : itemSize.x + GridSpace.x);

                    //! 配置座標Y
                    float offsetPosY = (itemSize.y / 2) + (Mathf.FloorToInt(i / 3) * (GridSpace.y + itemSize.y)) + TopOffsetY;
                    // The column comes from i % 3: one cell width plus gap to the left, centred,
                    // or to the right. The row comes from i / 3 and steps down by item height plus
                    // gap, below the top offset and half an item. With an item 200 high, i = 4 is
                    // the centre column at y = -(100 + 300 + 40) = -440.
                    rt.anchoredPosition = new Vector2(posX,  -offsetPosY);

                    //! リストに追加
                    _ItemList.Add(item);

                    item.Set((int)data.Type, data.IdleSprite, data.SetCoin, saveData.IsSet, saveData.IsReleased, this);
                }
            });

            //============================================================
            // スクロールの設定
            int colCount = Mathf.CeilToInt(shopList.Count / 3.0f);
            // The height counts rows for every shop entry, including skipped ones. For example, 7
            // entries give 3 rows: three item heights, two gaps and the top offset.
            _Content.sizeDelta = new Vector2(
                0,
                (itemSize.y * colCount) + (GridSpace.y * (colCount > 0 ? colCount - 1 : 0)) + TopOffsetY
                );
            _Content.anchoredPosition = Vector2.zero;

            // Polls Coin every frame and refreshes the label when it changes, until this object is
            // destroyed.
            SaveManager.Instance.Game.ObserveEveryValueChanged(x => x.Coin).RepeatUntilDestroy(this).Subscribe(_ => {
                _TextCoin.text = string.Format("{0}", SaveManager.Instance.Game.Coin);
            });

            // The target is read once at Start, so later changes to the scene list do not affect
            // the back button.
            string sceneName = SceneManager.Instance._SceneList.First();
            _BtnBack.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(0.1f))
                .Subscribe(_ => {
                    if (sceneName == null) return;

                    // 遷移先が「ステージ」の場合は、広告を表示する
                    if (sceneName.Contains("Stage"))
                        AdRectangle.Show();

                    SceneManager.Instance.Change(sceneName, true);

                    PlaySe();
                });
        }
    }
}
