/*
 * Covers the popups and scenes reached from a stage built by LoadStage. These include game over
 * handing off to the hint and reviving, game clear saving progress and routing to roulette, shop
 * and the next stage, the review prompt and interstitial cadence, the roulette payout, stage
 * select items, and UIManager opening popups by name. Show counters such as GameOver._ShowCount
 * and GameClear._ShowCount are static, so tests compare them against the value read at the start
 * rather than against fixed numbers. Game and Active are shorthands for the save's game data and
 * the scene manager's active scene name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App.Action.Player;
using UnityGame.App.Action.Presenter;
using UnityGame.App.Manager;
using UnityGame.App.Presenter;
using UnityGame.App.Scene;
using UnityGame.Core.UI;
using UnityGame.Data;
using UnityGame.Utility;
using Xunit;
using IsAd = UnityGame.Ad.IS.AdInterstitial;

namespace Tests
{
    public class PopupTests : GameTest
    {
        static SaveManager.GameData Game => SaveManager.Instance.Game;
        static string Active => SceneManager.Instance.ActiveName;

        /// <summary>Boot, with a BGM source for each SoundManager.Bgm as the Init scene's SoundManager has (Boot's has no clips).</summary>
        [Fact]
        public void GameOverGivesWayToHintComesBackAndRevivesThePlayer()
        {
            Boot();
            Player player = null;
            // Adds a Player next to the UI, enables the revive button, and gives the hint's Root a
            // close button for this test.
            var p = LoadStage(1, q =>
            {
                player = Add<Player>("Player", q.Ui.transform.parent);
                Inspector.Set(q.GameOver, "_IsReviveBtn", true);
                Btn("ButtonClose", q.Hint.transform.Find("Root"));
            });
            // Read first because the counter is static and carries over from other tests.
            int count = GameOver._ShowCount;
            p.Ui.ShowGameOver(p.Stage);
            // At 0.9 seconds neither popup is up yet; by 1.1 seconds the hint has taken over from
            // game over.
            Host.RunSeconds(0.9f);
            Assert.False(p.GameOver.IsShow || p.Hint.IsShow);
            Host.RunSeconds(0.2f);
            Assert.True(p.Hint.IsShow && !p.GameOver.IsShow);
            Assert.Equal(Hint.Type.GameOver, Hint._Type);
            Assert.Equal(count + 1, GameOver._ShowCount);
            // The player is moved off the origin so the revive click can be seen putting it back
            // at zero, which happens at once on the click.
            player.transform.localPosition = new Vector3(5, 0, 0);
            Find(p.GameOver, "BtnRevive").Click();
            Assert.Equal(Vector3.zero, player.transform.localPosition);
            Host.RunSeconds(0.5f);
            // Closing the hint brings game over back, which counts a second show and hands over to
            // the hint again.
            Find(p.Hint, "ButtonClose").Click();
            Host.RunSeconds(0.5f);
            Assert.Equal(count + 2, GameOver._ShowCount);
            Assert.True(p.Hint.IsShow);
        }

        [Fact]
        public void GameClearSavesAndLeadsOnToTheNextStageRouletteAndShop()
        {
            Boot();
            int count = GameClear._ShowCount;
            Sprite plain = NewSprite();
            // The roulette button starts with a plain sprite, so the test can see game clear
            // switch it to its free sprite and the click switch it back.
            var p = LoadStage(3, q => Find(q.GameClear, "BtnRoulette").image.sprite = plain);
            p.Stage.GetStarCoin = new List<int> { 0, 2 };
            p.Ui.ShowGameClear(p.Stage);
            Host.RunSeconds(1.1f);
            Assert.True(p.GameClear.IsShow);
            // Clearing stage 3 leaves the counter unchanged, while the stage 10 clear below raises
            // it by one.
            Assert.Equal(count, GameClear._ShowCount);
            Assert.True(Game.Stage[3].IsClear);
            Assert.Equal(new[] { 0, 2 }, Game.Stage[3].StarCoin);
            // Stages 4, 5 and 6 are released by the clear; stage 7 is not.
            Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(4, 4).Select(i => Game.Stage[i].IsRelease));
            var roulette = Find(p.GameClear, "BtnRoulette");
            var free = Inspector.Get<Sprite>(p.GameClear, "_BtnRouletteSprite");
            Assert.Same(free, roulette.image.sprite);
            // Roulette opens at once, and the click also stores the roulette flag in the config.
            roulette.Click();
            Assert.Equal("Roulette", Active);
            Assert.Same(plain, roulette.image.sprite);
            Assert.True(SaveManager.Instance.Config.IsRoulette);
            Find(p.GameClear, "BtnShop").Click();
            // Shop is stacked on top, so the scene list holds Stage3, Roulette and Shop in order.
            Assert.Equal(new[] { "Stage3", "Roulette", "Shop" }, SceneManager.Instance._SceneList);
            Find(p.GameClear, "BtnNext").Click();
            Host.Step();
            Assert.Equal("Stage4", ActiveScene);

            p = LoadStage(10);
            p.Ui.ShowGameClear(p.Stage);
            Host.RunSeconds(1.1f);
            Assert.Equal(count + 1, GameClear._ShowCount);
            // On stage 10 the roulette click does not switch scenes at once; Roulette becomes
            // active only after three frames.
            Find(p.GameClear, "BtnRoulette").Click();
            Assert.Equal("Stage10", Active);
            Host.Run(3);
            Assert.Equal("Roulette", Active);
            Find(p.GameClear, "BtnNext").Click();
            Host.Step();
            Assert.Equal("Stage11", ActiveScene);
            p = LoadStage(40);
            p.Ui.ShowGameClear(p.Stage);
            Host.RunSeconds(1.1f);
            // After clearing stage 40 the Next button is not interactable.
            Assert.False(Find(p.GameClear, "BtnNext").interactable);
        }

        [Fact]
        public void GameClearAsksForAReviewAtTheFifthLateClearAndShowsAnInterstitialEverySecond()
        {
            Boot();
            // The loop runs until at least five clears and at least two more than before. For
            // example, a start of 0 gives a target of 5, and a start of 7 gives 9.
            int count = GameClear._ShowCount, target = System.Math.Max(count + 2, 5);
            bool asked = false;
            while (count < target)
            {
                var p = LoadStage(5);
                int ads = IsAd._ShowCount;
                p.Ui.ShowGameClear(p.Stage);
                Host.RunSeconds(1.2f);
                Assert.Equal(++count, GameClear._ShowCount);
                // An interstitial appears on every even clear count.
                Assert.Equal(count % 2 == 0 ? ads + 1 : ads, IsAd._ShowCount);
                // The review prompt appears only once, on the first clear whose count is 5 or
                // more; asked records that it has been shown.
                Assert.Equal(count >= 5 && !asked, p.Review.IsShow);
                asked |= p.Review.IsShow;
            }
        }

        [Fact]
        public void ReviewOpensTheStorePageOnPositiveAndClosesOnBoth()
        {
            Boot();
            var p = LoadStage(1);
            // Each button closes the review, so the prompt is reopened for every pass.
            foreach (var name in new[] { "BtnPositive", "BtnNegative" })
            {
                p.Ui.ShowReview(p.Stage);
                Host.Step();
                Assert.True(p.Review.IsShow);
                Find(p.Review, name).Click();
                Assert.False(p.Review.IsShow);
                Host.RunSeconds(0.4f);
            }
            // Exactly one store URL is printed, so only the positive button opened the store page.
            Assert.Single(Printed.Split('\n'), l => l.StartsWith("OpenURL https://play.google.com/"));
        }

        static Roulette RouletteScene()
        {
            // Builds a Roulette scene with its data loaded from resources, a coin label prefab
            // registered as an asset, a spin button with an Animator, the spinning circle body, a
            // cancel button and the spin-again sprite.
            var r = Add<Roulette>("Roulette");
            Go("Canvas", r.transform, typeof(Canvas));
            var label = Host.Asset(Add<Text>("TextCoin"));
            var spin = Btn("BtnSpin", r.transform);
            spin.gameObject.AddComponent<Animator>();
            Inspector.Set(r, "_Data", Resources.Load<DataRoulette>("Data/DataRoulette"));
            Inspector.Set(r, "_TextCoinPrefab", label);
            Inspector.Set(r, "_TextCoin", Add<Text>("Coin", r.transform));
            Inspector.Set(r, "_Circle", Add<Rigidbody2D>("Circle", r.transform));
            Inspector.Set(r, "_BtnSpin", spin);
            Inspector.Set(r, "_BtnCancel", Btn("BtnCancel", r.transform));
            Inspector.Set(r, "_SpinAgainImage", NewSprite());
            return r;
        }

        [Fact]
        public void RouletteAwardsTheSegmentItStopsOnThenNeedsAVideoAndCancelReturns()
        {
            Boot();
            LoadStage(5);
            Roulette r = null;
            Host.RegisterScene("Roulette", () => r = RouletteScene());
            bool back = false;
            // Roulette.Show pushes Roulette over Stage5 and keeps the callback for when it closes.
            Roulette.Show(() => back = true);
            Host.Step();
            Assert.Equal(new[] { "Stage5", "Roulette" }, SceneManager.Instance._SceneList);
            var circle = Inspector.Get<Rigidbody2D>(r, "_Circle").transform;
            var spin = Inspector.Get<Button>(r, "_BtnSpin");
            var coin = Inspector.Get<Text>(r, "_TextCoin");
            // Two spins: the first needs no video, and the second only pays after a completed
            // video, as the printed line count shows (0 then 1).
            for (int i = 0; i < 2; i++)
            {
                int before = Game.Coin;
                spin.Click();
                Host.RunSeconds(8f);
                // The label nearest the top of the wheel after it stops is the award. Its first
                // character is dropped and the rest is parsed, so a sign followed by 30 adds 30
                // coins.
                var top = circle.Cast<Transform>().OrderBy(t => t.position.y).Last().GetComponent<Text>().text;
                Assert.Equal(before + int.Parse(top.Substring(1)), Game.Coin);
                Assert.Equal($"{Game.Coin}", coin.text);
                Assert.Equal(i == 0 ? 0 : 1, Printed.Split('\n').Count(l => l.Contains("IS_AdVideo_Complete!")));
            }
            // Cancel pops Roulette off the scene list and runs the callback passed to Show.
            Inspector.Get<Button>(r, "_BtnCancel").Click();
            Host.Step();
            Assert.True(back);
            Assert.Equal(new[] { "Stage5" }, SceneManager.Instance._SceneList);
        }

        static StageSelectItem Item(int index, int stageNo, Sprite[] pattern, Sprite star)
        {
            // Builds a StageSelectItem on a fresh button with eight pattern sprites, three star
            // images and a star sprite, then applies Set with the list index and stage number at
            // normal level.
            var b = Btn("Item" + stageNo);
            var item = b.gameObject.AddComponent<StageSelectItem>();
            Inspector.Set(item, "SpritePattern", pattern);
            Inspector.Set(item, "_Bg", b.image);
            Inspector.Set(item, "_Button", b);
            Inspector.Set(item, "_Text", Add<Text>("Text", b.transform));
            Inspector.Set(item, "_Clear", Go("Clear", b.transform));
            Inspector.Set(item, "_Lock", Go("Lock", b.transform));
            Inspector.Set(item, "_StarImage", Enumerable.Range(0, 3).Select(i => Add<Image>("Star" + i, b.transform)).ToArray());
            Inspector.Set(item, "_StarSprite", star);
            item.Set(index, stageNo, Stage.Level.NORMAL);
            return item;
        }

        [Fact]
        public void StageSelectItemShowsLockedReleasedAndClearedAndLoadsItsStage()
        {
            Boot();
            // Stage 13 is cleared with star coins 0 and 2; its neighbours keep their booted state.
            Game.Stage[13].IsClear = true;
            Game.Stage[13].StarCoin.AddRange(new[] { 0, 2 });
            var pattern = Enumerable.Range(0, 8).Select(_ => NewSprite()).ToArray();
            var star = NewSprite();
            var items = new[] { Item(1, 12, pattern, star), Item(2, 13, pattern, star), Item(3, 14, pattern, star) };
            Host.Step();
            // Look joins the label text, lock, clear mark, button state, index of the background
            // in the pattern array, and one * or - per star image.
            string Look(StageSelectItem i) => string.Join(",", Inspector.Get<Text>(i, "_Text").text, Inspector.Get<GameObject>(i, "_Lock").activeSelf,
                Inspector.Get<GameObject>(i, "_Clear").activeSelf, i.GetComponent<Button>().interactable, System.Array.IndexOf(pattern, i.GetComponent<Image>().sprite),
                string.Concat(Inspector.Get<Image[]>(i, "_StarImage").Select(s => s.sprite == star ? "*" : "-")));
            // Stage 12 is open and uncleared, stage 13 is cleared with stars 0 and 2 lit, and
            // stage 14 is locked, with a disabled button and no pattern sprite.
            Assert.Equal(new[] { "2,False,False,True,3,---", "3,False,True,True,2,*-*", "4,True,False,False,-1,---" }, items.Select(Look));
            // The click on locked stage 14 changes nothing, while stage 12's click loads Stage12
            // after one step.
            items[2].GetComponent<Button>().Click();
            items[0].GetComponent<Button>().Click();
            Host.Step();
            Assert.Equal("Stage12", ActiveScene);
        }

        [Fact]
        public void UIManagerOpensPopupsByNameAndTheirButtonsCloseThemWithCallbacks()
        {
            Boot();
            UIBase popup = null;
            GameObject bg = null;
            Button opener = null;
            var p = LoadStage(1, q =>
            {
                // A popup background is placed first among the UI's children with an inactive
                // Root, beside a popup with three buttons and an opener button whose UIConnector
                // names the popup.
                bg = Go("PopupBg", q.Ui.transform);
                bg.transform.SetAsFirstSibling();
                Go("Root", bg.transform, typeof(Image));
                bg.AddComponent<PopupBg>();
                popup = Popup<UIBase>(q.Ui.transform, "ButtonClose", "ButtonDecide", "ButtonCancel");
                opener = Btn("Open", q.Root.transform);
                Inspector.Set(opener.gameObject.AddComponent<UIConnector>(), "_Name", "UIBase");
            });
            var bgRoot = bg.transform.Find("Root").gameObject;
            var calls = new List<string>();
            Host.Step();
            Assert.False(bgRoot.activeSelf);
            void Open(System.Action show, string button)
            {
                show();
                Host.RunSeconds(0.4f);
                Assert.True(popup.IsShow && bgRoot.activeSelf && !p.Review.IsShow && !p.Hint.IsShow);
                // For two frames the background sits directly below the popup in sibling order.
                for (int i = 0; i < 2; i++, Host.Step()) Assert.Equal(popup.SiblingIndex - 1, bg.transform.GetSiblingIndex());
                Find(popup, button).Click();
                Host.RunSeconds(0.4f);
                Assert.False(popup.IsShow || bgRoot.activeSelf);
            }
            // Four ways of opening the popup: Show with open, decide and close callbacks, Show
            // with only a cancel callback, ShowFromInspector, and the connector button. Only the
            // callbacks that were set are recorded, so the calls list ends open, decide, close,
            // cancel.
            Open(() => p.Ui.Show("UIBase").SetOpen(() => calls.Add("open")).SetDecide(() => calls.Add("decide")).SetClose(() => calls.Add("close")), "ButtonDecide");
            Open(() => p.Ui.Show("UIBase").SetCancel(() => calls.Add("cancel")), "ButtonCancel");
            Open(() => p.Ui.ShowFromInspector("UIBase"), "ButtonClose");
            Open(opener.Click, "ButtonClose");
            Assert.Equal(new[] { "open", "decide", "close", "cancel" }, calls);
        }
    }
}
