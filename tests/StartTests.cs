/*
 * Checks the game from startup onward: the first launch and later launches, the save file across a
 * restart, the once-a-day checks, and the scene stack. Each test drives the engine through Host
 * and the GameTest base class. Host.Reset restarts the engine in place while the data folder
 * stays, so a second boot reads what the first one wrote.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityGame.App;
using UnityGame.App.Manager;
using Xunit;
using UnityScenes = UnityEngine.SceneManagement.SceneManager;

namespace Tests
{
    public class StartTests : GameTest
    {
        /// <summary>
        /// Starts the game as a real launch would. The Init scene's setup is registered before the
        /// scene loads, then five frames run so the startup flow can choose and load its first
        /// scene.
        /// </summary>
        static void Launch()
        {
            Example.Boot.RegisterInit();
            UnityScenes.LoadScene("Init");
            Host.Run(5);
        }

        [Fact]
        public void FirstLaunchPlaysTheFirstEasyStageAndLaterLaunchesGoToTopWithFirstStagesReleased()
        {
            // On an empty data folder, the launch goes straight into the first stage instead of
            // Top, and that stage is the only entry on the scene stack.
            Launch();
            Assert.Equal("Stage1", ActiveScene);
            Assert.Equal(new[] { "Stage1" }, SceneManager.Instance._SceneList);
            Assert.Equal(1, SaveManager.Instance.Game.StartPlayStageNo);
            // The first launch has already written save.dat to the persistent data path, and its
            // text has no "Config" entry.
            var text = File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.dat"));
            Assert.NotEmpty(text);
            Assert.DoesNotContain("\"Config\"", text);

            // Restart with the same folder, so the second launch finds the first launch's save and
            // opens Top.
            Host.Reset();
            Launch();
            Assert.Equal("Top", ActiveScene);
            var order = DataManager.Instance._DataStage.Order;
            var stages = SaveManager.Instance.Game.Stage;
            // A stage in the order list is released exactly when its LevelNo is within
            // InitialReleaseStageCount, so each level starts with its first stages open and the
            // rest locked.
            Assert.All(order, x => Assert.Equal(x.LevelNo <= Define.InitialReleaseStageCount, stages[x.StageNo].IsRelease));
            // The total rules out any release outside those checked above: the released count must
            // equal the number of distinct levels times InitialReleaseStageCount.
            Assert.Equal(order.Select(x => x.Level).Distinct().Count() * Define.InitialReleaseStageCount, stages.Count(x => x.IsRelease));
        }

        [Fact]
        public void SaveKeepsValuesAndGuidAcrossRestartsWithTicketsMaskedInMemory()
        {
            // Boots the managers without the ad objects. A first boot on an empty folder creates a
            // fresh Guid and a table of 500 stages.
            Boot(false);
            var save = SaveManager.Instance;
            string guid = save.Gacha.Guid;
            Assert.False(string.IsNullOrEmpty(guid));
            Assert.Equal(500, save.Game.Stage.Count);
            save.Game.Coin = 42;
            save.Game.Stage[100].IsClear = true;
            save.Gacha.TicketGold = 7;
            save.Gacha.TicketNormal = 5;
            save.Gacha.TicketNormalAdd = 3;
            save.Gacha.NotAccepted.Add(new SaveManager.NotAcceptedData { Code = "c1", Ticks = 1234567890123L });
            // The backing field _TicketGold holds a masked value, so reading it by reflection does
            // not give the 7 that the property returns.
            Assert.NotEqual(7, Inspector.Get<int>(save.Gacha, "_TicketGold"));
            save.Save();

            // After the save and a restart, a fresh boot must load every value back, keep the same
            // Guid instead of making a new one, and still mask the gold tickets in memory.
            Host.Reset();
            Boot(false);
            save = SaveManager.Instance;
            Assert.Equal(42, save.Game.Coin);
            Assert.True(save.Game.Stage[100].IsClear);
            Assert.Equal(500, save.Game.Stage.Count);
            Assert.Equal(guid, save.Gacha.Guid);
            Assert.Equal(7, save.Gacha.TicketGold);
            Assert.Equal((5, 3), (save.Gacha.TicketNormal, save.Gacha.TicketNormalAdd));
            Assert.NotEqual(7, Inspector.Get<int>(save.Gacha, "_TicketGold"));
            // The long tick count of the not-accepted entry must come back exactly.
            Assert.Equal(1234567890123L, save.Gacha.NotAccepted.Single().Ticks);
        }

        [Fact]
        public void DayChecksPassOnlyOnANewDayAndNotAcceptedLastsADay()
        {
            var login = new SaveManager.LoginBonusData();
            var campaign = new SaveManager.CampaignData();
            // Both daily records follow the same rule, so one sequence runs through each Check: a
            // pass records the day, and only a later calendar day passes again.
            foreach (Func<DateTime, bool> check in new Func<DateTime, bool>[] { login.Check, campaign.Check })
            {
                Assert.True(check(new DateTime(2024, 1, 31, 8, 0, 0)));
                // A later time on the same day fails, even one minute before midnight.
                Assert.False(check(new DateTime(2024, 1, 31, 23, 59, 0)));
                // The next day passes, and so do the first of the following month and the same day
                // a year later. The day number, and then the month and day, match the previous
                // pass, so the check must compare the whole date.
                Assert.True(check(new DateTime(2024, 2, 1)));
                Assert.True(check(new DateTime(2024, 3, 1)));
                Assert.True(check(new DateTime(2025, 3, 1)));
                // A later call on a day that already passed fails again.
                Assert.False(check(new DateTime(2025, 3, 1, 12, 0, 0)));
            }
            // Ticks are set to 1000 seconds. IsInTime takes a time in seconds on the same scale.
            var got = new SaveManager.NotAcceptedData { Ticks = TimeSpan.FromSeconds(1000).Ticks };
            // Exactly 86400 seconds after the entry still counts, while 86402 seconds after it
            // does not, so the entry lasts one day.
            Assert.True(got.IsInTime(1000f + 86400f));
            Assert.False(got.IsInTime(1000f + 86402f));
        }

        [Fact]
        public void ScenesChangeSingleOnTopBackAndReloadWithTheirParams()
        {
            Boot(false);
            // Stage3's setup makes a marker object, which shows whether the scene was built again.
            Host.RegisterScene("Stage3", () => Go("Marker"));
            var scenes = SceneManager.Instance;
            var param = new object();
            // Passing true loads Stage3 alone. The param object is stored under the scene's name
            // for GetParam.
            scenes.Change("Stage3", true, param);
            var marker = GameObject.Find("Marker");
            Assert.Equal(new[] { "Stage3" }, scenes._SceneList);

            // Passing false loads on top, so Shop and Roulette stack above Stage3 as separate
            // loaded engine scenes, and the last one loaded becomes active.
            scenes.Change("Shop", false);
            scenes.Change("Roulette", false, "r");
            Assert.Equal(new[] { "Stage3", "Shop", "Roulette" }, scenes._SceneList);
            Assert.Equal("Roulette", scenes.ActiveName);
            Assert.Equal(3, UnityScenes.sceneCount);
            Assert.Equal("r", scenes.GetParam("Roulette"));

            // Changing to a scene already on the stack goes back to it: the scenes above it are
            // unloaded and the ones below stay.
            scenes.Change(scenes._SceneList[scenes._SceneList.Count - 2], true);
            Assert.Equal(new[] { "Stage3", "Shop" }, scenes._SceneList);
            scenes.Change(scenes._SceneList.First(), true);
            Assert.Equal(new[] { "Stage3" }, scenes._SceneList);
            Assert.Equal(1, UnityScenes.sceneCount);
            // The marker is still alive after going back, so Stage3 was not loaded again.
            Assert.True(marker != null);

            // Reload builds the current scene again. The old marker is destroyed, the registered
            // setup makes a new one, and the param from the first Change is kept.
            scenes.Reload();
            Assert.Equal(new[] { "Stage3" }, scenes._SceneList);
            Assert.True(marker == null);
            Assert.NotNull(GameObject.Find("Marker"));
            Assert.Same(param, scenes.GetParam("Stage3"));

            // Changing by name alone to a scene not on the stack replaces the stack. Stage3's
            // param is dropped with it, while SaveManager remains.
            scenes.Change("Top");
            Assert.Equal("Top", ActiveScene);
            Assert.Null(GameObject.Find("Marker"));
            Assert.Null(scenes.GetParam("Stage3"));
            Assert.NotNull(SaveManager.Instance);
        }
    }
}
