/*
 * Exercises the game's small utility components and shared extension methods one at a time:
 * texture scrolling, the splash fade, counted pausing, local notifications, pooling, button text
 * tint, a bouncing character, timeline events, the gacha text animation, and the helper methods.
 * Objects are built with the GameTest helpers, often inside Host.Build. Host.Step, Run or
 * RunSeconds then advance the engine by fixed frame times, and positions, colours or counts are
 * checked at exact moments.
 */
using System.Linq;
using KoganeUnityLib;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityGame.App.Action;
using UnityGame.App.Gacha;
using UnityGame.App.Timeline;
using UnityGame.Core;
using UnityGame.Core.UI;
using UnityGame.Utility;
using Xunit;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

namespace Tests
{
    public class UtilityTests : GameTest
    {
        /// <summary>An object that takes SendEvent's message.</summary>
        class Receiver : MonoBehaviour, IReceiveMessage
        {
            /// <summary>
            /// Counts OnReceive calls. The gacha test shows the count rising even while the object
            /// is inactive.
            /// </summary>
            public int Count;
            public void OnReceive() => Count++;
        }

        [Fact]
        public void ScrollUvOffsetsMoveBySpeedAndTimeAndWrapAtOne()
        {
            RawImage raw = null;
            Material mat = null;
            Host.Build(() =>
            {
                var bg = Go("Bg", null, typeof(MeshRenderer));
                mat = bg.GetComponent<MeshRenderer>().material;
                Inspector.Set(bg.AddComponent<ScrollUV>(), "_Speed", new Vector2(0.5f, -0.25f));
                raw = Add<RawImage>("Raw");
                raw.texture = new Texture2D(200, 100);
                raw.rectTransform.sizeDelta = new Vector2(100, 300);
                Inspector.Set(raw.gameObject.AddComponent<ScrollUVCanvas>(), "_Speed", new Vector2(0.5f, 0.25f));
            });
            // A zero-length first frame lets the components start before time moves, so the five
            // half-second frames add exactly 2.5 seconds.
            Host.Step(0f);
            Host.Run(5, 0.5f);
            // Each offset is speed times 2.5, wrapped into 0 to 1: x of 1.25 becomes 0.25, and y
            // of -0.625 wraps up to 0.375.
            Assert.Equal(new Vector2(0.25f, 0.375f), mat.GetTextureOffset("_MainTex"));
            // The canvas version moves the uvRect position the same way (y of 0.625 needs no
            // wrap). Its size is rect size over texture size: 100 over 200 gives 0.5 wide, and 300
            // over 100 gives 3 high.
            Assert.Equal(new Rect(0.25f, 0.625f, 0.5f, 3f), raw.uvRect);
        }

        [Fact]
        public void SplashFadesOutAndGoesOnceTheActiveSceneChanges()
        {
            Image image = null;
            Host.RegisterScene("Init", () =>
            {
                var go = Go("Splash");
                // The splash is kept across scene loads, so it outlives Init and reacts when
                // another scene becomes active.
                Object.DontDestroyOnLoad(go);
                image = Add<Image>("Image", go.transform);
                Inspector.Set(go.AddComponent<Splash>(), "_Splash", image.rectTransform);
            });
            Host.RegisterScene("Title", () => { });
            UnitySceneManager.LoadScene("Init");
            Host.Run(10);
            // The splash stays fully opaque while Init is still the active scene.
            Assert.Equal(1f, image.color.a);
            UnitySceneManager.LoadScene("Title");
            Host.RunSeconds(0.25f);
            // A quarter second after Title becomes active, alpha is near half. About 0.55 seconds
            // in, the splash has destroyed itself.
            Assert.InRange(image.color.a, 0.4f, 0.6f);
            Host.RunSeconds(0.3f);
            Assert.True(image == null);
        }

        [Fact]
        public void TimeRunsAgainOnlyAfterTheLastResume()
        {
            var scaler = Add<TimeScaler>("TimeScaler");
            // Pauses are counted, so two Pause calls need two Resume calls before time runs again.
            TimeScaler.Pause();
            TimeScaler.Pause();
            TimeScaler.Resume();
            Assert.Equal(0f, Time.timeScale);
            TimeScaler.Resume();
            Assert.Equal(1f, Time.timeScale);
            // A Resume with nothing paused leaves no credit behind, so the Pause after it still
            // stops time.
            TimeScaler.Resume();
            TimeScaler.Pause();
            Assert.Equal(0f, Time.timeScale);
            // Once the TimeScaler object is destroyed and a frame has passed, Resume no longer
            // restores the time scale.
            Object.Destroy(scaler.gameObject);
            Host.Step();
            TimeScaler.Resume();
            Assert.Equal(0f, Time.timeScale);
        }

        [Fact]
        public void NotificationIsSentWithTheTextDataMessageOnPauseAndCancelledOnReturn()
        {
            Boot(false);
            Add<LocalNotificationController>("LocalNotification");
            // One frame lets the controller start before the pause cycle.
            Host.Step();
            // Going to the background schedules id 1 with the text data message and badge 1, and
            // coming back cancels it. The expected output also has a cancel just before the
            // schedule.
            Host.Pause(true);
            Host.Pause(false);
            Assert.Equal(new[]
            {
                "LocalNotification cancelled: id=1",
                "LocalNotification scheduled: id=1 delay=0 title=Program message=New stages are waiting for you! badge=1",
                "LocalNotification cancelled: id=1",
            }, Printed.Split('\n').Select(l => l.TrimEnd()).Where(l => l.StartsWith("LocalNotification")));
        }

        [Fact]
        public void PoolerHandsOutFreedObjectsAndCreatesOnlyWhenAllowed()
        {
            var prefab = Host.Asset(Go("Coin"));
            var parent = Go("Pool").transform;
            // The pool starts by creating one inactive instance under parent.
            var pool = new Pooler(prefab, parent, 1);
            Assert.False(parent.GetChild(0).gameObject.activeSelf);
            var a = pool.Get(true);
            Assert.True(a.activeSelf);
            // Get(true) only reuses a free instance and returns null when none is free. A plain
            // Get creates a second instance.
            Assert.Null(pool.Get(true));
            var b = pool.Get();
            Assert.Equal(2, parent.childCount);
            b.transform.SetParent(null);
            // Free puts the object back under the pool's parent and deactivates it, even if it was
            // moved elsewhere. The next Get(true) hands out that same object.
            pool.Free(b);
            Assert.False(b.activeSelf);
            Assert.Same(parent, b.transform.parent);
            Assert.Same(b, pool.Get(true));
            pool.Free(b);
            // After Destroy, an object freed later is destroyed too, and one frame later both
            // instances are gone.
            pool.Destroy();
            pool.Free(a);
            Host.Step();
            Assert.True(a == null && b == null);
        }

        [Fact]
        public void ButtonTextAlphaAndOutlineFollowTheButtonOrItsCanvasGroup()
        {
            Button button = null;
            CanvasGroup group = null;
            Text text = null, text2 = null, label = null, label2 = null;
            Host.Build(() =>
            {
                button = Btn("Button");
                text = Add<Text>("Text", button.transform);
                text.gameObject.AddComponent<Outline>();
                text.gameObject.AddComponent<ButtonChildText>();
                group = Add<CanvasGroup>("Group");
                text2 = Add<Text>("Text", Btn("Button", group.transform).transform);
                text2.gameObject.AddComponent<Outline>();
                Inspector.Set(text2.gameObject.AddComponent<ButtonChildText>(), "_CanvasGroup", group);
                label = Add<Text>("Label", Go("Panel").transform);
                label.gameObject.AddComponent<ButtonChildText>();
                label2 = Add<Text>("Label", label.transform.parent);
                Inspector.Set(label2.gameObject.AddComponent<ButtonChildText>(), "_CanvasGroup", group);
            });
            // With only the group off, text2 and label2, which watch the group, drop to half
            // alpha, and text2's outline goes off. Text under the button follows its own button
            // and stays bright.
            group.interactable = false;
            Host.Step();
            Assert.Equal((1f, true, 0.5f, false, 0.5f), (text.color.a, text.GetComponent<Outline>().enabled, text2.color.a, text2.GetComponent<Outline>().enabled, label2.color.a));
            // Each text watches only its own source: turning the button off dims text, while
            // turning the group back on restores text2.
            button.interactable = false;
            group.interactable = true;
            Host.Step();
            Assert.Equal((0.5f, false, 1f, true), (text.color.a, text.GetComponent<Outline>().enabled, text2.color.a, text2.GetComponent<Outline>().enabled));
            button.interactable = true;
            Host.Step();
            Assert.Equal((1f, true), (text.color.a, text.GetComponent<Outline>().enabled));
            // A ButtonChildText with neither a parent button nor a CanvasGroup removes itself.
            Assert.Null(label.GetComponent<ButtonChildText>());
        }

        [Fact]
        public void CharacterBouncesEveryRoundAndTheTimelineSendsItsEventOnce()
        {
            var chara = Add<CharacterAnimation>("Chara").transform;
            var ev = Go("Event");
            var receiver = ev.AddComponent<Receiver>();
            // The event object starts inactive, and the timeline event must activate it as well as
            // send it the message.
            ev.SetActive(false);
            PlayableDirector director = null;
            Host.Build(() =>
            {
                var asset = ScriptableObject.CreateInstance<EventSendAsset>();
                asset.duration = 1;
                Inspector.Set(asset, "_Event", new ExposedReference<GameObject> { exposedName = "Event" });
                director = Add<PlayableDirector>("Timeline");
                director.playableAsset = asset;
                director.SetReferenceValue("Event", ev);
            });
            Host.Step();
            int peaks = 0;
            // Thirty steps of 0.1 seconds cover three seconds. The bounce reaches its peak (0.1 up
            // and scaled to 1.1) once per second, giving three peaks.
            for (int i = 0; i < 30; i++)
            {
                Host.Step(0.1f);
                if (Mathf.Abs(chara.localPosition.y - 0.1f) < 1e-3f && Mathf.Abs(chara.localScale.x - 1.1f) < 1e-3f) peaks++;
                // Pausing and playing again after the first step must not fire the event a second
                // time.
                if (i == 0)
                {
                    director.Pause();
                    director.Play();
                }
            }
            Assert.Equal(3, peaks);
            Assert.True(ev.activeSelf);
            Assert.Equal(1, receiver.Count);
        }

        [Fact]
        public void GachaTextJumpsItsRoundsRestartsOnAnEventAndPlayerDistanceIsPlanar()
        {
            EventGachaTextAnim waiting = null;
            Receiver shine = null, beat = null;
            RectTransform rect = null;
            Host.Build(() =>
            {
                rect = Go("Text", null, typeof(RectTransform)).GetComponent<RectTransform>();
                rect.anchoredPosition = new Vector2(5, 0);
                var group = Go("Shine");
                shine = Add<Receiver>("Light", group.transform);
                shine.gameObject.SetActive(false);
                waiting = rect.gameObject.AddComponent<EventGachaTextAnim>();
                // This text waits for an event before it moves and sends its message to the
                // children of Shine, including the inactive Light.
                foreach (var (f, v) in new (string, object)[] { ("_Dir", new Vector2(0, 3)), ("_Loop", 2), ("_IsWaitReceive", true), ("_ReceiveObj", new[] { group }) })
                    Inspector.Set(waiting, f, v);
                var auto = Go("Auto", null, typeof(RectTransform)).AddComponent<EventGachaTextAnim>();
                beat = Add<Receiver>("Beat");
                // This text runs by itself, with a 0.3 second delay and a 1 second wait, and sends
                // to Beat.
                foreach (var (f, v) in new (string, object)[] { ("_DelaySec", 0.3f), ("_WaitSec", 1f), ("_ReceiveObj", new[] { beat.gameObject }) })
                    Inspector.Set(auto, f, v);
            });
            Host.Run(6, 0.1f);
            // Before any event, the waiting text stays where it started, and Light has received
            // nothing.
            Assert.Equal(new Vector2(5, 0), rect.anchoredPosition);
            Assert.Equal(0, shine.Count);
            for (int round = 1; round <= 2; round++)
            {
                // Each event starts a round. By 0.3 seconds the text is up at (5, 10) and Light
                // has received once more. The text holds there for another 0.6 seconds, and 2.5
                // seconds later it is back at the start, ready for the next event.
                rect.gameObject.SendEvent();
                Host.Run(3, 0.1f);
                Assert.Equal(new Vector2(5, 10), rect.anchoredPosition);
                Assert.Equal(round, shine.Count);
                Host.Run(6, 0.1f);
                Assert.Equal(new Vector2(5, 10), rect.anchoredPosition);
                Host.Run(25, 0.1f);
                Assert.Equal(new Vector2(5, 0), rect.anchoredPosition);
            }
            // Across the 7.4 seconds run in total (0.6 plus two rounds of 3.4), the self-running
            // text sends five times.
            Assert.Equal(5, beat.Count);
            var player = Go("Player");
            // With no object tagged Player, the check fails.
            Assert.False(rect.gameObject.IsPlayerDistance());
            player.tag = "Player";
            player.transform.position = new Vector3(8, 4, 50);
            // The results fit a distance of 5, taken from the x and y offsets to the text at (5,
            // 0) with the z of 50 ignored: within the default limit but beyond 4.9.
            Assert.True(rect.gameObject.IsPlayerDistance());
            Assert.False(rect.gameObject.IsPlayerDistance(4.9f));
        }

        [Fact]
        public void SharedHelpersFindSetCompareAndDrawAsTheJobsUseThem()
        {
            var rt = Go("Panel", null, typeof(RectTransform)).GetRectTransform();
            rt.SetAnchoredPosition(10, 20);
            rt.AddAnchoredPosition(1, 2);
            rt.SetAnchoredPositionX(5);
            rt.SetAnchoredPositionY(7);
            rt.AddAnchoredPositionX(2);
            rt.AddAnchoredPositionY(3);
            rt.SetSize(100, 50);
            rt.SetSizeX(80);
            rt.SetSizeY(60);
            // Traced: (10, 20) plus (1, 2) is (11, 22). Setting x to 5 and y to 7, then adding 2
            // and 3, gives (7, 10). Size (100, 50) with x set to 80 and y to 60 ends at (80, 60).
            Assert.Equal((new Vector2(7, 10), new Vector2(80, 60)), (rt.anchoredPosition, rt.sizeDelta));

            var root = Go("Root");
            var a = Go("A", root.transform);
            var deep = Go("Deep", a.transform);
            deep.SetActive(false);
            a.SetActive(false);
            // FindObject searches every descendant, inactive ones included. FindEx returns the
            // inactive direct child A but not the grandchild.
            Assert.Same(deep, root.FindObject("Deep"));
            Assert.Null(root.FindObject("None"));
            Assert.Same(a, root.FindEx("A"));
            Assert.Null(root.FindEx("Deep"));
            root.SetLayer(5);
            root.SetActiveChild(true);
            // SetLayer reaches the grandchild, but SetActiveChild only activates direct children,
            // so Deep stays off.
            Assert.Equal((5, true, false), (deep.layer, a.activeSelf, deep.activeSelf));

            // The default tolerance accepts a difference of 0.0005 but not 0.01, and an explicit
            // 0.1 widens it.
            Assert.True(1f.SafeEquals(1.0005f) && !1f.SafeEquals(1.01f) && 1f.SafeEquals(1.01f, 0.1f));
            Assert.True(2f.IsValidated() && !float.NaN.IsValidated() && !float.PositiveInfinity.IsValidated());
            // NaN falls back to the given default, and a valid value comes back unchanged.
            Assert.Equal((3f, 2f), (float.NaN.GetValueOrDefault(3f), 2f.GetValueOrDefault()));
            Assert.True("stage_clear".IncludeAny("over", "clear") && !"stage_clear".IncludeAny("over"));

            var image = Add<Image>("Image");
            var invisible = Add<InvisibleGraphic>("Blocker");
            image.rectTransform.sizeDelta = invisible.rectTransform.sizeDelta = new Vector2(100, 100);
            // A plain Image rebuilds a four-vertex quad, while InvisibleGraphic fills no vertices.
            Assert.Equal((4, 0), (image.RebuildMesh().currentVertCount, invisible.RebuildMesh().currentVertCount));
        }
    }
}
