/*
 * Handles one skin button in the shop. Set fills it in, and each click buys the skin with coins if
 * it is locked or wears it if it is owned. The click then saves and refreshes every item in the
 * shop list, so the price and worn marks stay in step.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App.Manager;
using UnityGame.App.Scene;

namespace UnityGame.App.Presenter
{
    /// <summary>
    /// ショップのスキン1つ
    /// 未購入ならコインで購入、購入済みなら着る
    /// </summary>
    public class ShopSelectItem : MonoBehaviour
    {
        [SerializeField]
        private Image _ImageSkin;
        [SerializeField]
        private Text _TextPrice;
        /// <summary>価格表示 (未購入の間)</summary>
        [SerializeField]
        private GameObject _Price;
        /// <summary>着用中の表示</summary>
        [SerializeField]
        private GameObject _Set;

        private int _Type;
        private int _Coin;
        private Shop _Shop;

        private void Start()
        {
            // Clicks within 0.1 seconds of an accepted click are ignored.
            GetComponent<Button>().OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(0.1f)).Subscribe(_ =>
            {
                SaveManager.GameData game = SaveManager.Instance.Game;
                SaveManager.ShopData data = game.Shop.Find(x => x.Index == _Type);
                // Buying only releases the skin: 500 coins and a price of 300 leave 200 coins and
                // a released but unworn item, and a second click wears it. With too few coins the
                // click does nothing and plays no sound.
                if (!data.IsReleased)
                {
                    if (game.Coin < _Coin) return;
                    game.Coin -= _Coin;
                    data.IsReleased = true;
                }
                else
                {
                    // Wearing is exclusive: this entry is set and every other entry is cleared.
                    game.Shop.ForEach(x => x.IsSet = x == data);
                }
                SaveManager.Instance.Save();

                _Shop._ItemList.ForEach(x => x.Refresh());
                SoundManager.Instance?.PlaySe(SoundManager.Se.Decide);
            });
        }

        /// <summary>
        /// Must run before any click, since the handler uses _Type, _Coin and _Shop.
        /// </summary>
        public void Set(int type, Sprite idleSprite, int price, bool isSet, bool isReleased, Shop shop)
        {
            _Type = type;
            _Coin = price;
            _Shop = shop;
            _ImageSkin.sprite = idleSprite;
            _TextPrice.text = string.Format("{0}", price);
            Show(isSet, isReleased);
        }

        private void Refresh()
        {
            SaveManager.ShopData data = SaveManager.Instance.Game.Shop.Find(x => x.Index == _Type);
            Show(data.IsSet, data.IsReleased);
        }

        private void Show(bool isSet, bool isReleased)
        {
            _Price.SetActive(!isReleased);
            _Set.SetActive(isSet);
        }
    }
}
