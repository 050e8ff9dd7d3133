/*
 * Covers stage flow: the opening timeline handing off to stage 1, Changer buttons adding or
 * replacing scenes, and Stage reading its number, level, saved checkpoint and coins. It also
 * covers retry reloading a frame later, the hint popup's pause, paging, unlocking and resume or
 * retry paths, and video availability after a retry. Timeline is a playable asset that only
 * carries a duration for the PlayableDirector to run out. Receiver counts OnReceive calls so a
 * checkpoint's action can be seen.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityGame.App.Action;
using UnityGame.App.Action.Presenter;
using UnityGame.App.Manager;
using UnityGame.App.Scene;
using UnityGame.Core;
using UnityGame.Data;
using Xunit;
using Object = UnityEngine.Object;
using Is = UnityGame.Ad.IS;

namespace Tests
{
    public class StageTests : GameTest
    {
        class Timeline : PlayableAsset
        {
            public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => default;
        }

        class Receiver : MonoBehaviour, IReceiveMessage
        {
            public int Count;
            public void OnReceive() => Count++;
        }

        /// <summary>
        /// Reads the component's own active flag, not whether its parents are active.
        /// </summary>
        static bool On(Component c) => c.gameObject.activeSelf;

        [Fact]
        public void OpeningEndsIntoTheFirstStageAndIsSavedAsSeen()
        {
            Boot();
            Host.Build(() =>
            {
                var go = Go("Opening");
                var timeline = ScriptableObject.CreateInstance<Timeline>();
                // With a two-second timeline, the opening has not finished at one second and
                // reaches Stage1 after 2.1 seconds, saving the seen flag only then.
                timeline.duration = 2;
                go.AddComponent<PlayableDirector>().playableAsset = timeline;
                Inspector.Set(go.AddComponent<Opening>(), "_DataStage", Resources.Load<DataStage>("Data/DataStage"));
            });
            Host.RunSeconds(1);
            Assert.NotEqual("Stage1", ActiveScene);
            Assert.False(Saved().Config.IsOpning);
            Host.RunSeconds(1.1f);
            Assert.Equal("Stage1", ActiveScene);
            Assert.True(Saved().Config.IsOpning);
        }

        [Fact]
        public void ChangerPlaysTheDecideSoundAndAddsOrReplacesScenes()
        {
            Boot();
            var p = LoadStage(1);
            var se = SoundManager.Instance.transform.Find("Se").GetComponent<AudioSource>();
            // The decide sound starts on the click itself, before any frame runs.
            Assert.False(se.isPlaying);
            p.BtnHome.Click();
            Assert.True(se.isPlaying);
            Host.Step();
            // By default Changer adds Top above Stage1 and keeps the stage; with _IsSingle set,
            // the next click replaces everything with Top and destroys the stage.
            Assert.Equal(new[] { "Stage1", "Top" }, SceneManager.Instance._SceneList);
            Assert.True(p.Stage != null);
            Inspector.Set(p.BtnHome.GetComponent<Changer>(), "_IsSingle", true);
            Host.RunSeconds(0.2f);
            p.BtnHome.Click();
            Host.Step();
            Assert.Equal(new[] { "Top" }, SceneManager.Instance._SceneList);
            Assert.Equal("Top", ActiveScene);
            Assert.True(p.Stage == null);
        }

        [Fact]
        public void StageReadsItsNumberLevelAndSaveAndRunsItsCheckpointOnStart()
        {
            Boot();
            // A saved checkpoint of 1 for stage 12 makes the stage run checkpoint 1 when it
            // starts.
            SaveManager.Instance.Game.Stage[12].CheckPointNo = 1;
            Receiver trap = null;
            GameObject wall = null;
            // Each checkpoint sends a message to its action object and switches off the listed
            // target. Checkpoint 1 here activates and notifies the trap once and turns the wall
            // off; checkpoint 2 is never run.
            Stage.CheckPoint Point(int no, GameObject act, GameObject off) => new Stage.CheckPoint
            {
                _No = no,
                _Action = new List<GameObject> { act },
                _ActiveList = new List<Stage.Active> { new Stage.Active { _TargetList = new List<GameObject> { off } } },
            };
            var p = LoadStage(12, s =>
            {
                trap = Add<Receiver>("Trap", s.Stage.transform);
                trap.gameObject.SetActive(false);
                wall = Go("Wall", s.Stage.transform);
                Inspector.Set(s.Stage, "_CheckPointList", new List<Stage.CheckPoint> { Point(1, trap.gameObject, wall), Point(2, wall, trap.gameObject) });
            });
            // Stage 12 reports normal level with level number 2.
            Assert.Equal((12, Stage.Level.NORMAL, 2), (p.Stage.StageNo, p.Stage.LevelType, p.Stage.LevelNo));
            Assert.True(Saved().Game.Stage[12].IsEnter);
            Assert.Equal(1, trap.Count);
            Assert.True(trap.gameObject.activeSelf);
            Assert.False(wall.activeSelf);
            Assert.Equal(new Color(0.2f, 0, 0), Inspector.Get<Image>(p.Stage, "_Bg").color);
            var coins = Inspector.Get<Text>(p.Stage, "_TextCoin");
            // The coin text starts from the booted save's 150 and follows a change to the save
            // after one frame.
            Assert.Equal("150", coins.text);
            SaveManager.Instance.Game.Coin = 42;
            Host.Step();
            Assert.Equal("42", coins.text);
            p.Stage.GetStarCoin = new List<int> { 1, 3 };
            // SaveGetStarCoin copies the stage's collected star coins into its save entry.
            p.Stage.SaveGetStarCoin();
            Assert.Equal(new[] { 1, 3 }, SaveManager.Instance.Game.Stage[12].StarCoin);
            var old = p.Stage;
            // Reload replaces the stage object. Exactly one progression-start line is printed for
            // level 0002.
            SceneManager.Instance.Reload();
            Host.Step();
            Assert.True(old == null && p.Stage != null);
            Assert.Single(Printed.Split('\n'), l => l.Contains("GameAnalytics.NewProgressionEvent Start NORMAL 0002 Level_Progress"));
        }

        [Fact]
        public void RetryResetsTimeAndReloadsTheStageAFrameLater()
        {
            Boot();
            var p = LoadStage(1);
            var old = p.Stage;
            Time.timeScale = 0;
            p.BtnRetry.Click();
            // Retry restores time scale immediately, but the same Stage survives until the reload
            // two frames later.
            Assert.Equal(1f, Time.timeScale);
            Assert.Same(old, Object.FindObjectOfType<Stage>());
            Host.Run(2);
            Assert.True(old == null);
            Assert.NotNull(Object.FindObjectOfType<Stage>());
        }

        [Fact]
        public void HubHintButtonPausesShowsTheAdAndClosingResumes()
        {
            Boot();
            var p = LoadStage(1);
            // Two frames pass first so the stage is running before the hint button is pressed.
            Host.Run(2);
            p.BtnHint.Click();
            Host.RunSeconds(0.5f);
            // The hint button pauses time, shows the hint in pause mode and shows the banner;
            // resume restores time, hides the banner and re-enables the button.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(p.Hint.transform.Find("Root").gameObject.activeSelf);
            Assert.True(p.Hint.IsShow);
            Assert.Equal(Hint.Type.Pause, Hint._Type);
            Assert.True(IronSource.BannerVisible);
            Find(p.Hint, "BtnResume").Click();
            Host.RunSeconds(1);
            Assert.False(p.Hint.IsShow);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(IronSource.BannerVisible);
            Assert.True(p.BtnHint.interactable);
        }

        [Fact]
        public void HintPagesUnlockWithCoinsOrVideoAndResumeOrRetry()
        {
            Boot();
            var sprites = new List<Sprite> { NewSprite(), NewSprite(), NewSprite() };
            var asset = Add<HintPrefab>("Hint1");
            asset.Sprite = sprites;
            // Stage 1 gets three hint pages, registered where the hint popup loads them by stage.
            Resources.Register("Hint/Stage1", Host.Asset(asset.gameObject));
            var p = LoadStage(1);
            Host.Step();
            int shown = Is.AdInterstitial._ShowCount;
            Hint._Type = Hint.Type.Pause;
            UIManager.Instance.Show(nameof(Hint));
            // Showing the hint also shows an interstitial when the game-over count is a multiple
            // of 4, zero included.
            Assert.Equal(GameOver._ShowCount % 4 == 0 ? 1 : 0, Is.AdInterstitial._ShowCount - shown);
            Assert.Equal(0f, Time.timeScale);
            var text = Inspector.Get<Text>(p.Hint, "_TextPage");
            var image = Inspector.Get<Image>(p.Hint, "_ImageHint");
            var price = Inspector.Get<Text>(p.Hint, "_TextReleaseCoin");
            Button next = Find(p.Hint, "BtnNext"), prev = Find(p.Hint, "BtnPrev"), release = Find(p.Hint, "BtnRelease");
            Button resume = Find(p.Hint, "BtnResume"), retry = Find(p.Hint, "BtnRetry");
            // Pause mode shows resume and hides retry.
            Assert.True(On(resume) && !On(retry));
            Assert.Equal("1/3", text.text);
            Assert.True(!On(prev) && On(next) && On(release) && On(price));
            // Releasing page 1 spends coins (150 to 50), saves them and reveals its sprite.
            release.Click();
            Assert.Same(sprites[0], image.sprite);
            Assert.False(On(release));
            Assert.Equal(50, Saved().Game.Coin);
            next.Click();
            Assert.Equal("2/3", text.text);
            Assert.True(On(prev) && On(next) && On(release) && !On(price));
            Assert.Null(image.sprite);
            // Page 2 shows no price; its release leaves coins at 50 and reveals the sprite after
            // one step.
            release.Click();
            Host.Step();
            Assert.Same(sprites[1], image.sprite);
            Assert.Equal(50, SaveManager.Instance.Game.Coin);
            next.Click();
            Assert.Equal("3/3", text.text);
            // The last page hides Next, and going back shows page 2's unlocked sprite again.
            Assert.False(On(next));
            prev.Click();
            Assert.Same(sprites[1], image.sprite);
            resume.Click();
            Assert.Equal(1f, Time.timeScale);
            Host.RunSeconds(1);
            Assert.False(p.Hint.IsShow);
            // Game-over mode swaps resume for retry. Retry restores time and disables the stage
            // root until the reload two frames later.
            Hint._Type = Hint.Type.GameOver;
            UIManager.Instance.Show(nameof(Hint));
            Assert.True(!On(resume) && On(retry));
            var old = p.Stage;
            Time.timeScale = 0;
            retry.Click();
            Assert.Equal(1f, Time.timeScale);
            Assert.False(p.Root.interactable);
            Host.Run(2);
            Assert.True(old == null && p.Stage != null);

            // Stage 2 has no registered hint, so it shows 1/1 with no paging or release buttons.
            p = LoadStage(2);
            Assert.Equal("1/1", Inspector.Get<Text>(p.Hint, "_TextPage").text);
            Assert.True(!On(Find(p.Hint, "BtnNext")) && !On(Find(p.Hint, "BtnPrev")) && !On(Find(p.Hint, "BtnRelease")));
        }

        [Fact]
        public void AfterDyingAndRetryingOnlyTheNewStageFollowsVideoAvailability()
        {
            Boot();
            var asset = Add<HintPrefab>("Hint1");
            asset.Sprite = new List<Sprite> { NewSprite() };
            Resources.Register("Hint/Stage1", Host.Asset(asset.gameObject));
            var p = LoadStage(1);
            p.Ui.ShowGameOver(p.Stage);
            Host.RunSeconds(1.1f);
            // Game over and retry replace the stage, so the buttons below belong to the reloaded
            // stage.
            Find(p.Hint, "BtnRetry").Click();
            Host.Run(2);
            SaveManager.Instance.Game.Coin = 50;
            SaveManager.Instance.Config.IsRoulette = true;
            p.Ui.ShowGameClear(p.Stage);
            Host.RunSeconds(1.1f);
            Button release = Find(p.Hint, "BtnRelease"), roulette = Find(p.GameClear, "BtnRoulette");
            // Turning video off disables both the hint release and the roulette button without
            // logging errors; turning it back on re-enables both.
            IronSource.SetRewardedVideoAvailable(false);
            Host.Run(2);
            Assert.Empty(Host.Errors);
            Assert.False(release.interactable || roulette.interactable);
            IronSource.SetRewardedVideoAvailable(true);
            Host.Run(2);
            Assert.True(release.interactable && roulette.interactable);
        }
    }
}
