/*
 * Exercises the gacha flow end to end. Load registers a scene builder that assembles the gacha
 * presenter, ten capsules, the light and star effect, ten result slots and four popups under a
 * UIManager. It then enters that scene the requested number of times and opens the menu, returning
 * the built pieces in a Parts holder. The ten-draw test seeds Unity's random generator, maps each
 * result sprite back to its present code, and checks tickets, new badges, capsule art, the
 * fade-out and what survives a reboot. The other tests drive the first-visit, too-few-tickets and
 * purchase popups, and the name and description lookups.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App.Collection;
using UnityGame.App.Gacha;
using UnityGame.App.Manager;
using UnityGame.App.Network.Api;
using Xunit;

namespace Tests
{
    public class GachaTests : GameTest
    {
        /// <summary>
        /// Handles captured from inside the scene builder so tests can reach them after the scene
        /// exists. The builder fills them on every build, so after several loads they point at the
        /// newest build's objects.
        /// </summary>
        sealed class Parts
        {
            public GachaMenuPresenter Menu;
            public TicketErrorPresenter Error;
            public PurchasePresenter Purchase;
            public FirstVisitedPresenter First;
            public Image[] Goods = new Image[10];
            public GameObject[] New = new GameObject[10];
            public GameObject Light;
            public CapsuleGacha[] Capsules = new CapsuleGacha[10];
        }

        /// <summary>The gacha scene as the game holds it, loaded the given number of times, with the menu opened.</summary>
        static Parts Load(int tickets, bool visited, int loads = 1, PrefabSprite[] capsules = null)
        {
            Boot(false);
            // The ticket count and visited flag are written after Boot, so they are already in the
            // save when the menu is used.
            SaveManager.Instance.Gacha.TicketGold = tickets;
            SaveManager.Instance.Gacha.IsGachaVisited = visited;
            var p = new Parts();
            // Runs on each change into Gacha and overwrites p's fields; with loads of 2 the
            // returned handles belong to the second build.
            Host.RegisterScene("Gacha", () =>
            {
                var gacha = Go("Gacha");
                gacha.tag = "Gacha";
                // The prefab array is indexed by rarity, which the ten-draw test relies on when it
                // matches capsule art. An empty array is used when none is given.
                Inspector.Set(gacha.AddComponent<GachaPresenter>(), "_PrefabCapsule", capsules ?? new PrefabSprite[0]);
                var ten = Go("Gacha10", gacha.transform);
                for (int i = 0; i < 10; i++)
                {
                    // Each capsule gets a CanvasGroup, whose alpha the ten-draw test expects to
                    // reach 0 once the animation ends.
                    p.Capsules[i] = Go("Capsule", ten.transform, typeof(RectTransform), typeof(CanvasGroup)).AddComponent<CapsuleGacha>();
                    Inspector.Set(p.Capsules[i], "_ImageUpper", Add<Image>("Upper", p.Capsules[i].transform));
                    Inspector.Set(p.Capsules[i], "_ImageLower", Add<Image>("Lower", p.Capsules[i].transform));
                }
                var fx = Add<EffectGacha>("EffectGacha", gacha.transform);
                Inspector.Set(fx, "_Light", p.Light = Go("Light", fx.transform));
                for (int i = 0; i < 16; i++)
                {
                    var star = Add<EffectGachaStar>("Star", fx.transform);
                    Inspector.Set(star, "_Star", Go("S", star.transform).transform);
                }
                for (int i = 0; i < 10; i++)
                {
                    // Result slots are named GachaResult10Item1 to GachaResult10Item10. Their new
                    // badges start hidden, so any active badge was switched on by the draw.
                    var item = Add<GachaResult10Item>("GachaResult10Item" + (i + 1), gacha.transform);
                    Inspector.Set(item, "_Goods", p.Goods[i] = Add<Image>("Goods", item.transform));
                    Inspector.Set(item, "_IconNew", p.New[i] = Go("IconNew", item.transform));
                    p.New[i].SetActive(false);
                }
                var ui = Add<UIManager>("UIManager", Go("Canvas").transform).transform;
                // Popup creates the presenter with the listed child buttons, and Find looks them
                // up again so they can be wired into its button fields.
                p.Menu = Popup<GachaMenuPresenter>(ui, "BtnGacha1", "BtnGacha10");
                Inspector.Set(p.Menu, "_BtnGacha1", Find(p.Menu, "BtnGacha1"));
                Inspector.Set(p.Menu, "_BtnGacha10", Find(p.Menu, "BtnGacha10"));
                p.Error = Popup<TicketErrorPresenter>(ui, "BtnPurchase");
                Inspector.Set(p.Error, "_BtnPurchase", Find(p.Error, "BtnPurchase"));
                p.Purchase = Popup<PurchasePresenter>(ui);
                p.First = Popup<FirstVisitedPresenter>(ui);
            });
            for (int i = 0; i < loads; i++)
            {
                // Each change is followed by one step, so the scene is built before the next
                // change or before the menu is shown.
                SceneManager.Instance.Change("Gacha");
                Host.Step();
            }
            UIManager.Instance.Show(nameof(GachaMenuPresenter));
            // Half a second passes so the menu is shown before any test clicks it.
            Host.RunSeconds(0.5f);
            return p;
        }

        [Fact]
        public void TenDrawOnASecondVisitPlaysTenCapsulesShowsTenResultsWithTheNewBadgeAndSavesTheCodes()
        {
            var capsules = new PrefabSprite[4];
            // Four capsule prefabs with two sprites each; a present's rarity as an int selects the
            // prefab.
            for (int i = 0; i < 4; i++) Inspector.Set(capsules[i] = Host.Asset(Add<PrefabSprite>("Capsule" + i)), "_Sprites", new[] { NewSprite(), NewSprite() });
            var p = Load(10, true, 2, capsules);
            // Maps each registered goods sprite back to its present code, so result images can be
            // read as codes.
            var art = new Dictionary<Sprite, string>();
            foreach (var present in PresentAssets.Presents)
            {
                var sprite = NewSprite();
                art[sprite] = present.Code;
                Resources.Register("Goods/" + present.Code, sprite);
            }
            // This item is already owned before the draw, so it must come up without the new
            // badge.
            SaveManager.Instance.Gacha.GotPresents.Add("voiceimage_003");
            // Seed 3 fixes the draw; the test relies on it producing the pre-owned item.
            Random.InitState(3);
            Find(p.Menu, "BtnGacha10").Click();
            Host.Step();
            Assert.False(p.Menu.IsShow);
            // All ten tickets go on the ten-draw, leaving 0.
            Assert.Equal(0, SaveManager.Instance.Gacha.TicketGold);
            var got = p.Goods.Select(g => art[g.sprite]).ToArray();
            // A result counts as new unless it is a medal or the pre-owned item. For example,
            // ["voiceimage_003", "medal…", "voiceimage_010"] gives false, false, true.
            var isNew = got.Select(c => !c.StartsWith("medal") && c != "voiceimage_003").ToArray();
            Assert.Contains("voiceimage_003", got);
            Assert.Contains(true, isNew);
            Assert.Equal(isNew, p.New.Select(n => n.activeSelf));
            var rares = got.Select(c => (int)PresentAssets.Presents.First(x => x.Code == c).Rare).ToArray();
            // Each capsule's upper image shows the first sprite of the prefab for its result's
            // rarity. For example, a rarity of 2 expects capsules[2].Sprites[0].
            Assert.Equal(rares.Select(r => capsules[r].Sprites[0]), p.Capsules.Select(c => Inspector.Get<Image>(c, "_ImageUpper").sprite));
            // After 4.5 seconds every capsule has faded to alpha 0 and the light is off, with no
            // errors logged.
            Host.RunSeconds(4.5f);
            Assert.All(p.Capsules, c => Assert.Equal(0f, c.GetComponent<CanvasGroup>().alpha));
            Assert.False(p.Light.activeSelf);
            Assert.Empty(Host.Errors);

            // Reset and Boot reload from the stored save, so the checks below test what was
            // persisted, not what is in memory.
            Host.Reset();
            Boot(false);
            var save = SaveManager.Instance.Gacha;
            Assert.Equal(0, save.TicketGold);
            // The saved list is the drawn non-medal codes plus the pre-owned one, with duplicates
            // removed and both sides sorted. Medals go to the medal count instead, one per medal
            // drawn.
            Assert.Equal(got.Where(c => !c.StartsWith("medal")).Append("voiceimage_003").Distinct().OrderBy(c => c), save.GotPresents.OrderBy(c => c));
            Assert.Equal(got.Count(c => c.StartsWith("medal")), save.RaphaelMedal);
        }

        [Fact]
        public void FirstVisitOpensTheTutorialSpendingNothingThenTooFewTicketsOpenTheErrorAndItsPurchase()
        {
            var p = Load(0, false);
            // On a first visit the single-draw button opens the tutorial and closes the menu,
            // without spending tickets or granting presents.
            Find(p.Menu, "BtnGacha1").Click();
            Host.RunSeconds(0.5f);
            Assert.True(p.First.IsShow);
            Assert.False(p.Menu.IsShow);
            Assert.Equal(0, SaveManager.Instance.Gacha.TicketGold);
            Assert.Empty(SaveManager.Instance.Gacha.GotPresents);

            // After the tutorial, a draw with zero tickets opens the error popup while the menu
            // stays open.
            UIManager.Instance.Show(nameof(GachaMenuPresenter));
            Host.RunSeconds(0.5f);
            Find(p.Menu, "BtnGacha1").Click();
            Host.RunSeconds(0.5f);
            Assert.True(p.Error.IsShow);
            Assert.True(p.Menu.IsShow);
            Assert.Equal(0, SaveManager.Instance.Gacha.TicketGold);
            // The error popup's purchase button replaces it with the purchase popup.
            Find(p.Error, "BtnPurchase").Click();
            Host.RunSeconds(0.5f);
            Assert.False(p.Error.IsShow);
            Assert.True(p.Purchase.IsShow);
        }

        [Fact]
        public void PresentAssetsUtilNamesAndDescribesShippedGoodsAndNothingForUnknownCodes()
        {
            // A known code yields its fixed name and description; an unknown code yields null from
            // both lookups.
            Assert.Equal("ボイス画像 1", PresentAssetsUtil.GetName("voiceimage_001"));
            Assert.Equal("おはようのボイス付き画像", PresentAssetsUtil.GetDescription("voiceimage_001"));
            Assert.Null(PresentAssetsUtil.GetName("voiceimage_999"));
            Assert.Null(PresentAssetsUtil.GetDescription("voiceimage_999"));
        }
    }
}
