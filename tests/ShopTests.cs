/*
 * Tests the shop scene. RegisterShop installs a builder for the "Shop" scene that wires a Shop
 * with its back button, coin text, content and a 150 by 150 item prefab. The builder stores those
 * handles in fields that each build overwrites. Click presses an item and lets 0.2 seconds pass;
 * Shown reads whether an item's named child is active. One test reaches the shop from game clear,
 * buys a skin and goes back; the other checks refused purchases and wearing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App.Manager;
using UnityGame.App.Presenter;
using UnityGame.App.Scene;
using Xunit;

namespace Tests
{
    public class ShopTests : GameTest
    {
        Shop _Shop;
        Text _Coin;
        Button _Back;

        /// <summary>The "Shop" scene as the game holds it: Shop with its back button, coin text, content and item prefab.</summary>
        void RegisterShop() => Host.RegisterScene("Shop", () =>
        {
            var item = Go("Item", null, typeof(RectTransform), typeof(Image), typeof(Button));
            ((RectTransform)item.transform).sizeDelta = new Vector2(150, 150);
            var select = item.AddComponent<ShopSelectItem>();
            Inspector.Set(select, "_ImageSkin", item.GetComponent<Image>());
            Inspector.Set(select, "_TextPrice", Add<Text>("TextPrice", item.transform));
            Inspector.Set(select, "_Price", Go("Price", item.transform));
            Inspector.Set(select, "_Set", Go("Set", item.transform));
            Host.Asset(item);
            _Shop = Add<Shop>("Shop");
            Inspector.Set(_Shop, "_BtnBack", _Back = Btn("BtnBack", _Shop.transform));
            Inspector.Set(_Shop, "_TextCoin", _Coin = Add<Text>("TextCoin", _Shop.transform));
            Inspector.Set(_Shop, "_PrefabItem", item);
            Inspector.Set(_Shop, "_Content", Go("Content", _Shop.transform, typeof(RectTransform)).transform);
        });

        static void Click(Component item)
        {
            item.GetComponent<Button>().Click();
            Host.RunSeconds(0.2f);
        }

        static bool Shown(Component item, string part) => item.transform.Find(part).gameObject.activeSelf;

        [Fact]
        public void ShopFromGameClearListsEverySkinBuysOneAndBackShowsTheRectangleAd()
        {
            Boot();
            RegisterShop();
            var p = LoadStage(1);
            UIManager.Instance.Show("GameClear");
            Host.Run(3);
            // Coins are set after game clear is up, so the shop opens with exactly 150.
            SaveManager.Instance.Game.Coin = 150;
            Find(p.GameClear, "BtnShop").Click();
            Host.Run(3);
            Assert.Equal(new[] { "Stage1", "Shop" }, SceneManager.Instance._SceneList);
            var items = _Shop._ItemList;
            // The shop lists one item per entry in the shop data's order.
            Assert.Equal(DataManager.Instance._DataShop.Order.Count, items.Count);
            Assert.Equal("150", _Coin.text);
            // Item 0 starts worn, and item 1 shows its price.
            Assert.True(Shown(items[1], "Price") && Shown(items[0], "Set"));
            // Buying item 1 costs 100 coins (150 to 50), hides its price and is saved at once.
            Click(items[1]);
            Assert.Equal("50", _Coin.text);
            Assert.False(Shown(items[1], "Price"));
            Assert.Equal(50, Saved().Game.Coin);
            // The rectangle ad stays hidden while the shop is open; going back un-hides it and
            // shows the banner.
            Assert.True(UnityGame.Ad.IS.AdRectangle._IsHideAd);
            _Back.Click();
            Host.Run(5);
            Assert.Equal(new[] { "Stage1" }, SceneManager.Instance._SceneList);
            // Back pops only the shop, which is destroyed while the stage object survives.
            Assert.True(_Shop == null && p.Stage != null);
            Assert.False(UnityGame.Ad.IS.AdRectangle._IsHideAd);
            Assert.True(IronSource.BannerVisible);
        }

        [Fact]
        public void TooFewCoinsChangeNothingAndWearingLeavesExactlyOneSkinWorn()
        {
            Boot(false);
            RegisterShop();
            SaveManager.Instance.Game.Coin = 150;
            SceneManager.Instance.Change("Shop");
            Host.Run(2);
            var items = _Shop._ItemList;
            Click(items[1]);
            // After buying item 1 only 50 coins remain, so item 2 cannot be bought: the coins and
            // its price stay unchanged, and only items 0 and 1 are released.
            Click(items[2]);
            Assert.Equal("50", _Coin.text);
            Assert.True(Shown(items[2], "Price"));
            var saved = Saved().Game;
            Assert.Equal(50, saved.Coin);
            Assert.Equal(new[] { 0, 1 }, saved.Shop.Where(x => x.IsReleased).Select(x => x.Index));
            // Clicking owned item 1 wears it. The save and the display both end with exactly that
            // one item worn, and no coins are spent.
            Click(items[1]);
            Assert.Equal(new[] { 1 }, Saved().Game.Shop.Where(x => x.IsSet).Select(x => x.Index));
            Assert.Equal(new[] { 1 }, Enumerable.Range(0, items.Count).Where(i => Shown(items[i], "Set")));
            Assert.Equal("50", _Coin.text);
        }
    }
}
