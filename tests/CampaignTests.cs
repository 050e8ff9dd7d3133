/*
 * Drives the campaign feature through the headless game host. Each test boots the app and builds a
 * Campaign object and a UIManager under a Canvas, wiring popup presenters by setting their
 * serialized fields through Inspector. It then pushes API data or save values and advances frames
 * or seconds before checking what the UI shows. Campaign.SetData feeds the date limit, the
 * campaign button and the campaign popup; the other tests check login bonus items and the login
 * bonus, get-game, confirm and not-accepted popups for texts, sprites, scales and which popup
 * follows a tap or a click.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App.Gacha;
using UnityGame.App.Manager;
using UnityGame.App.Presenter;
using UnityGame.Core.UI;
using Xunit;
using Api = UnityGame.App.Network.Api;
using Object = UnityEngine.Object;

namespace Tests
{
    public class CampaignTests : GameTest
    {
        /// <summary>
        /// Codes and Sprites are parallel arrays: the item code at each index is expected to select
        /// the sprite field at the same index. Sprited fills these fields, and the login bonus item
        /// test checks them pair by pair.
        /// </summary>
        static readonly string[] Codes = { "voiceimage_001", "medal_001", "ticket_normal_001", "ticket_gold_001", "ticket_exchange_001" };
        static readonly string[] Sprites = { "_SpriteVoiceImage", "_SpriteMedal", "_SpriteTicketNormal", "_SpriteTicketGold", "_SpriteTicketGame" };

        /// <summary>
        /// A null message leaves campaign itself null, which the button test uses for the case with
        /// no campaign. The count sets the exchange console count, which the get-game tests pair
        /// with the saved platinum ticket total.
        /// </summary>
        static Api.CampaignData Data(string message, int count = 3) => new Api.CampaignData
        {
            campaign = message == null ? null : new Api.CampaignData.CampaignInfo { message = message },
            exchange_console = new Api.CampaignData.ExchangeConsole { count = count },
        };

        /// <summary>
        /// Each sprite field gets its own new sprite, so Assert.Same can tell which field an image
        /// took its sprite from.
        /// </summary>
        static void Sprited(Component c)
        {
            foreach (var f in Sprites) Inspector.Set(c, f, NewSprite());
        }

        /// <summary>
        /// The Campaign (tagged "Campaign") and the UIManager are made in the same build. The extra
        /// callback hangs test UI under the UIManager's transform, and one frame is stepped before
        /// the campaign is returned.
        /// </summary>
        static Campaign Load(Action<Transform> extra)
        {
            Boot(false);
            Campaign campaign = null;
            Host.Build(() =>
            {
                var go = Go("Campaign");
                go.tag = "Campaign";
                campaign = go.AddComponent<Campaign>();
                extra(Add<UIManager>("UIManager", Go("Canvas").transform).transform);
            });
            Host.Step();
            return campaign;
        }

        /// <summary>
        /// The argument is wrapped in a PopupParam. Then 0.4 seconds of game time run so the popup
        /// has finished opening before the caller checks it.
        /// </summary>
        static void Open(string name, object arg)
        {
            UIManager.Instance.Show(name, new PopupParam().SetParam(arg));
            Host.RunSeconds(0.4f);
        }

        [Fact]
        public void CampaignLimitIsTheComingSundayAt235959AndTheDateTextShowsIt()
        {
            Text text = null;
            var campaign = Load(ui => text = Go("Limit", ui, typeof(Text), typeof(CampaignDateLimitPresenter)).GetComponent<Text>());
            CampaignData got = null;
            campaign.OnStream().Subscribe(x => got = x);
            // Now is read before SetData so the expected range counts from the same day. Because
            // the range is 1 to 7 days, a run on a Sunday expects the following Sunday, 7 days
            // out, and never the same day.
            var now = DateTime.Now;
            campaign.SetData(Data("m"));
            var limit = got.LimitDate;
            Assert.Equal((DayOfWeek.Sunday, new TimeSpan(23, 59, 59)), (limit.DayOfWeek, limit.TimeOfDay));
            Assert.InRange((limit.Date - now.Date).Days, 1, 7);
            Assert.Equal($"Until {limit.Month}/{limit.Day}", text.text);
        }

        [Fact]
        public void CampaignButtonShowsOnlyWithACampaignAndOpensTheMessageOrTheOutsideView()
        {
            Image image = null;
            CampaignPresenter popup = null;
            GameObject within = null, outside = null;
            var campaign = Load(ui =>
            {
                image = Go("BtnCampaign", ui, typeof(Image), typeof(Button), typeof(CampaignButtonPresenter)).GetComponent<Image>();
                popup = Popup<CampaignPresenter>(ui, "BtnClose");
                var root = popup.transform.Find("Root");
                Inspector.Set(popup, "_Within", within = Go("Within", root));
                Inspector.Set(popup, "_Outside", outside = Go("Outside", root));
                Inspector.Set(popup, "_TextMessage", Add<Text>("Message", root));
                Inspector.Set(popup, "_ImageGoods", Add<Image>("Goods", root));
                // _BtnClose takes a list of buttons; here it holds only the one named BtnClose
                // under the popup.
                Inspector.Set(popup, "_BtnClose", new System.Collections.Generic.List<Button> { Find(popup, "BtnClose") });
            });
            Assert.False(image.enabled);
            campaign.SetData(Data("Win"));
            Assert.True(image.enabled);
            // Button.Click only fires onClick when the button is active and interactable. This
            // click therefore also proves the button is live once a campaign is set.
            image.GetComponent<Button>().Click();
            Host.RunSeconds(0.4f);
            Assert.True(popup.IsShow && within.activeSelf && !outside.activeSelf);
            Assert.Equal("Win", Inspector.Get<Text>(popup, "_TextMessage").text);
            // Data with no campaign, sent while the popup is open, disables the button and
            // switches the open popup from Within to Outside without reopening it.
            campaign.SetData(Data(null));
            Assert.False(image.enabled);
            Assert.True(!within.activeSelf && outside.activeSelf);
            Find(popup, "BtnClose").Click();
            Host.RunSeconds(0.4f);
            Assert.False(popup.IsShow);
        }

        [Fact]
        public void LoginBonusItemShowsDayQuantityDoneMarkAndTheArtOfEachKindOfCode()
        {
            Boot(false);
            LoginBonusItem item = null;
            Host.Build(() =>
            {
                item = Add<LoginBonusItem>("Item");
                foreach (var f in new[] { "_TextTimes", "_TextNum" }) Inspector.Set(item, f, Add<Text>(f, item.transform));
                foreach (var f in new[] { "_ImageGoods", "_ImageDone" }) Inspector.Set(item, f, Add<Image>(f, item.transform));
                Sprited(item);
            });
            var goods = Inspector.Get<Image>(item, "_ImageGoods");
            var done = Inspector.Get<Image>(item, "_ImageDone");
            // Number is 3 and the day passed is 2+i. For i = 0 the day is 2 and the done mark
            // stays hidden; for i = 1 to 4 the days are 3 to 6 and it shows. So the mark appears
            // once the day reaches the item's number.
            for (int i = 0; i < Codes.Length; i++)
            {
                item.Set(new Api.LoginBonusItem { code = Codes[i], number = 3, quantity = 5 }, 2 + i);
                Assert.Same(Inspector.Get<Sprite>(item, Sprites[i]), goods.sprite);
                Assert.Equal(i > 0, done.gameObject.activeSelf);
            }
            // These values come from the last Set in the loop, which used the last code and number
            // 3, quantity 5.
            Assert.Equal(-25f, goods.transform.localPosition.y);
            Assert.Equal(("03", "x05"), (Inspector.Get<Text>(item, "_TextTimes").text, Inspector.Get<Text>(item, "_TextNum").text));
            // Setting the day equal to the number pops the done mark to 1.5 scale, and within 0.6
            // seconds it settles back to 1.
            item.Set(new Api.LoginBonusItem { code = Codes[1], number = 3 }, 3);
            Assert.Equal(Vector3.one * 1.5f, done.transform.localScale);
            Host.RunSeconds(0.6f);
            Assert.Equal(Vector3.one, done.transform.localScale);
        }

        /// <summary>
        /// Gives each popup test a handle on the campaign and the three popups that Popups builds.
        /// </summary>
        sealed class Parts
        {
            public Campaign Campaign;
            public LoginBonusGetPresenter Bonus;
            public GetGamePresenter Game;
            public GetGameConfirmPresenter Confirm;
        }

        /// <summary>
        /// The GetGame buttons are found under the popup and also assigned to its _BtnPositive and
        /// _BtnNegative fields, besides existing as named children.
        /// </summary>
        static Parts Popups()
        {
            var p = new Parts();
            p.Campaign = Load(ui =>
            {
                p.Bonus = Popup<LoginBonusGetPresenter>(ui, "ButtonDecide");
                Inspector.Set(p.Bonus, "_ImageGoods", Add<Image>("Goods", p.Bonus.transform));
                Inspector.Set(p.Bonus, "_TextName", Add<Text>("Name", p.Bonus.transform));
                Sprited(p.Bonus);
                p.Game = Popup<GetGamePresenter>(ui, "BtnPositive", "BtnNegative");
                Inspector.Set(p.Game, "_BtnPositive", Find(p.Game, "BtnPositive"));
                Inspector.Set(p.Game, "_BtnNegative", Find(p.Game, "BtnNegative"));
                Inspector.Set(p.Game, "_TextNum", Add<Text>("Num", p.Game.transform));
                p.Confirm = Popup<GetGameConfirmPresenter>(ui, "ButtonDecide", "ButtonCancel");
            });
            return p;
        }

        /// <summary>
        /// A press and release at the screen origin in one frame, followed by a step, makes the tap
        /// the login bonus popup listens for.
        /// </summary>
        static void Tap()
        {
            Input.Press(Vector3.zero);
            Input.Release(Vector3.zero);
            Host.Step();
        }

        [Fact]
        public void LoginBonusGetClosesOnATapAfterTwoSecondsOrOpensGetGameAtTheExchangeCount()
        {
            var p = Popups();
            p.Campaign.SetData(Data("m", 3));
            // Two platinum tickets against an exchange count of 3 is below the count, so the
            // closing tap below must not open GetGame.
            SaveManager.Instance.Gacha.TicketPlatinum = 2;
            Open(nameof(LoginBonusGetPresenter), new Api.LoginBonusItem { name = "Medal", code = Codes[1] });
            Assert.Equal("Medal", Inspector.Get<Text>(p.Bonus, "_TextName").text);
            Assert.Same(Inspector.Get<Sprite>(p.Bonus, "_SpriteMedal"), Inspector.Get<Image>(p.Bonus, "_ImageGoods").sprite);
            Assert.False(Find(p.Bonus, "ButtonDecide").gameObject.activeSelf);
            // The tap right after opening is ignored: after it and two more seconds the popup is
            // still shown. Only the tap after those two seconds closes it.
            Tap();
            Host.RunSeconds(2);
            Assert.True(p.Bonus.IsShow);
            Tap();
            Host.RunSeconds(0.4f);
            Assert.False(p.Bonus.IsShow || p.Game.IsShow);
            // Three tickets now equal the count of 3. The tap therefore opens GetGame on top while
            // the bonus popup stays shown, and IsNotAccepted is saved as true.
            SaveManager.Instance.Gacha.TicketPlatinum = 3;
            Open(nameof(LoginBonusGetPresenter), new Api.LoginBonusItem { code = Codes[2] });
            Host.RunSeconds(2);
            Tap();
            Host.RunSeconds(0.4f);
            Assert.True(p.Game.IsShow && p.Bonus.IsShow);
            Assert.True(Saved().Campaign.IsNotAccepted);
        }

        [Fact]
        public void LoginBonusGetDecideOpensCollectionOnThatVoiceImage()
        {
            var p = Popups();
            Text name = null, desc = null;
            GameObject entry = null;
            // The builder runs when the Collection scene is loaded. Its entry starts inactive so
            // the test can see the decide button turn it on.
            Host.RegisterScene("Collection", () =>
            {
                var go = Go("Collection");
                go.tag = "Collection";
                var c = go.AddComponent<Collection>();
                Inspector.Set(c, "_Entry", entry = Go("Entry", go.transform));
                entry.SetActive(false);
                Inspector.Set(c, "_TextName", name = Add<Text>("Name", go.transform));
                Inspector.Set(c, "_TextDesc", desc = Add<Text>("Desc", go.transform));
            });
            Open(nameof(LoginBonusGetPresenter), new Api.LoginBonusItem { name = "Voice", code = "voiceimage_003" });
            // A voice image code places the goods image at y -14.3, unlike the -25 seen for the
            // last code in the item test.
            Assert.Equal(-14.3f, Inspector.Get<Image>(p.Bonus, "_ImageGoods").transform.localPosition.y, 3);
            Find(p.Bonus, "ButtonDecide").Click();
            Host.Run(2);
            Assert.Equal("Collection", SceneManager.Instance.ActiveName);
            Assert.True(entry.activeSelf);
            Assert.Equal(("ボイス画像 3", "応援のボイス付き画像"), (name.text, desc.text));
        }

        [Fact]
        public void GetGameShowsTheCountClosesOnceTheFormIsSentAndNegativeAsks()
        {
            var p = Popups();
            p.Campaign.SetData(Data("m", 5));
            SaveManager.Instance.Gacha.TicketPlatinum = 5;
            SaveManager.Instance.Campaign.IsNotAccepted = true;
            Open(nameof(GetGamePresenter), null);
            Assert.Equal("5/5", Inspector.Get<Text>(p.Game, "_TextNum").text);
            var positive = Find(p.Game, "BtnPositive");
            // The first positive click logs an OpenURL. Regaining focus without the form-sent deep
            // link leaves the popup open.
            positive.Click();
            Assert.Contains("OpenURL ", Printed);
            Host.Focus(true);
            Assert.True(p.Game.IsShow);
            Host.RunSeconds(0.2f);
            positive.Click();
            // Only when this deep link arrives before focus returns does the popup close and
            // IsNotAccepted clear in the save.
            Application.ActivateDeepLink("program://form/sent");
            Host.Focus(true);
            Host.RunSeconds(0.4f);
            Assert.False(p.Game.IsShow);
            Assert.False(Saved().Campaign.IsNotAccepted);
            Open(nameof(GetGamePresenter), null);
            // Negative does not close GetGame by itself; it opens the confirm popup. Cancelling
            // there closes both.
            Find(p.Game, "BtnNegative").Click();
            Host.RunSeconds(0.4f);
            Assert.True(p.Confirm.IsShow);
            Find(p.Confirm, "ButtonCancel").Click();
            Host.RunSeconds(0.4f);
            Assert.False(p.Confirm.IsShow || p.Game.IsShow);
        }

        [Fact]
        public void NotAcceptedShowsTheTitleAndMessageOfEachShowType()
        {
            NotAcceptedPresenter popup = null;
            Load(ui =>
            {
                popup = Popup<NotAcceptedPresenter>(ui);
                Inspector.Set(popup, "_TextTitle", Add<Text>("Title", popup.transform));
                Inspector.Set(popup, "_TextMessage", Add<Text>("Message", popup.transform));
            });
            // Opens the popup with the given show type and joins its title and message with "|" so
            // one assertion checks both.
            string Shown(NotAcceptedPresenter.ShowType type)
            {
                Open(nameof(NotAcceptedPresenter), new NotAcceptedPresenter.PopupParam { ShowType = type });
                return Inspector.Get<Text>(popup, "_TextTitle").text + "|" + Inspector.Get<Text>(popup, "_TextMessage").text;
            }
            Assert.Equal("Prize not received|You have a prize to receive.\nPlease send the form within 24 hours.", Shown(NotAcceptedPresenter.ShowType.InTime));
            Assert.Equal("Time is up|The time to receive this prize has passed.", Shown(NotAcceptedPresenter.ShowType.TimeOver));
        }
    }
}
