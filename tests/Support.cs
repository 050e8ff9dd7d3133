// The tests' one shared helper: each test starts from a reset engine and an empty temporary data folder, and makes
// its scene objects here, as the game's scenes would hold them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App.Action;
using UnityGame.App.Action.Presenter;
using UnityGame.App.Manager;
using UnityGame.App.Scene;
using UnityGame.Core.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test and calls Dispose after it, so every test gets its
    /// own folder, output buffer and freshly reset host.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// Created per instance and removed, with its contents, in Dispose.
        /// </summary>
        readonly string _Folder = Directory.CreateTempSubdirectory("program-test").FullName;
        readonly StringWriter _Out = new StringWriter();
        /// <summary>
        /// Kept before the constructor redirects the console, so Dispose can put it back.
        /// </summary>
        readonly TextWriter _Console = Console.Out;

        protected GameTest()
        {
            // Points PROGRAM_DATA_PATH at this test's own folder before anything boots.
            Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", _Folder);
            Host.Reset();
            // _IsTransition is static and survives Host.Reset. Clearing it by reflection stops a
            // transition left open by an earlier test from carrying into this one.
            typeof(UIBase).GetField("_IsTransition", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // From here on, everything printed to the console collects in _Out for Printed.
            Console.SetOut(_Out);
        }

        /// <summary>What the program printed (the SDK stand-ins, OpenURL, Debug.Log).</summary>
        protected string Printed => _Out.ToString();

        public void Dispose()
        {
            // The console is restored first so that later output from the cleanup goes to the real
            // console.
            Console.SetOut(_Console);
            // The errors are copied before Reset. The assertion comes last, so the folder is still
            // deleted when errors fail the test.
            var errors = Host.Errors.ToArray();
            Host.Reset();
            Directory.Delete(_Folder, true);
            Assert.Empty(errors);
        }

        /// <summary>
        /// Components are added when the object is created. SetParent with false keeps the object's
        /// local position and scale under the new parent.
        /// </summary>
        protected static GameObject Go(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        protected static T Add<T>(string name, Transform parent = null) where T : Component => Go(name, parent).AddComponent<T>();

        /// <summary>
        /// The Image gives the Button a graphic to tint.
        /// </summary>
        protected static Button Btn(string name, Transform parent = null) => Go(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();

        /// <summary>
        /// The sprite covers the whole new texture, with its pivot at the centre.
        /// </summary>
        protected static Sprite NewSprite(int w = 4, int h = 4) => Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));

        /// <summary>The Init scene's managers with the shipped data, and the ads, kept across scene loads.</summary>
        protected static void Boot(bool ads = true) => Host.Build(() =>
        {
            // Passing false returns right after the managers are built, so no ad object exists.
            Example.Boot.Managers();
            if (!ads) return;
            var go = Go("Ads");
            // The ad object is kept across scene loads, so it stays alive when the stage or Top
            // replaces Init.
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.AddComponent<UnityGame.Ad.IS.AdIronSource>();
            go.AddComponent<UnityGame.Ad.IS.AdRectangle>();
            go.AddComponent<UnityGame.Ad.IS.AdVideo>();
            go.AddComponent<UnityGame.Ad.IS.AdInterstitial>();
        });

        /// <summary>A popup under the UIManager: named as its class, with a "Root" child and the given buttons in it.</summary>
        protected static T Popup<T>(Transform ui, params string[] buttons) where T : UIBase
        {
            // The popup object carries the class name, and its "Root" child starts inactive with a
            // CanvasGroup. Its buttons are made under that root.
            var go = Go(typeof(T).Name, ui);
            var root = Go("Root", go.transform, typeof(CanvasGroup));
            root.SetActive(false);
            foreach (var b in buttons) Btn(b, root.transform);
            return go.AddComponent<T>();
        }

        /// <summary>What the save file holds now, read by a second SaveManager.</summary>
        protected static SaveManager Saved()
        {
            // Adding a second SaveManager gives a fresh reader of the save file. Unity's Destroy
            // only takes effect at the end of the frame, so the returned manager can still be read
            // in the current frame.
            var s = Add<SaveManager>("Saved");
            UnityEngine.Object.Destroy(s.gameObject);
            return s;
        }

        protected static string ActiveScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        /// <summary>
        /// FindObject also finds inactive descendants, which matters because popup roots start
        /// inactive.
        /// </summary>
        protected static Button Find(Component c, string name) => UnityGame.Core.GameObjectExtension.FindObject(c.gameObject, name).GetComponent<Button>();

        /// <summary>
        /// The fields are filled by the scene builder in LoadStage, so they stay null until the
        /// stage scene has actually been built.
        /// </summary>
        public sealed class StageParts
        {
            public Stage Stage;
            public CanvasGroup Root;
            public Hub Hub;
            public Button BtnHint, BtnHome, BtnRetry;
            public UIManager Ui;
            public Hint Hint;
            public GameOver GameOver;
            public GameClear GameClear;
            public Review Review;
        }

        /// <summary>
        /// Registers the stage scene "Stage{no}" as the game holds it (the object tagged "Stage", "Canvas/Root",
        /// "Canvas/Hud" with Hub and its buttons, the popups under UIManager) and changes to it through the game's SceneManager.
        /// </summary>
        protected static StageParts LoadStage(int no, Action<StageParts> extra = null)
        {
            // The builder closure fills p when the engine builds the scene, which happens during
            // the Change and Step at the end.
            var p = new StageParts();
            Host.RegisterScene("Stage" + no, () =>
            {
                var stage = Go("Stage");
                stage.tag = "Stage";
                p.Stage = stage.AddComponent<Stage>();
                Inspector.Set(p.Stage, "_Bg", Add<Image>("Bg", stage.transform));
                Inspector.Set(p.Stage, "_TextCoin", Add<Text>("TextCoin", stage.transform));
                var colors = new List<Stage.LevelColor>();
                // Each Level value gets its own colour, with the red channel set to the value over
                // ten.
                foreach (Stage.Level level in Enum.GetValues(typeof(Stage.Level))) colors.Add(new Stage.LevelColor { _Level = level, _Color = new Color((int)level / 10f, 0, 0) });
                Inspector.Set(p.Stage, "_LevelColor", colors);
                var canvas = Go("Canvas");
                var root = Go("Root", canvas.transform);
                root.tag = "Canvas/Root";
                p.Root = root.AddComponent<CanvasGroup>();
                var hud = Go("Hud", canvas.transform);
                hud.tag = "Canvas/Hud";
                p.BtnHint = Btn("BtnHint", hud.transform);
                p.BtnHome = Btn("BtnHome", hud.transform);
                // The home button changes to Top through a Changer, and the retry button reloads
                // the current scene.
                Inspector.Set(p.BtnHome.gameObject.AddComponent<Changer>(), "_Name", "Top");
                p.BtnRetry = Btn("BtnRetry", hud.transform);
                p.BtnRetry.gameObject.AddComponent<SceneReload>();
                p.Hub = hud.AddComponent<Hub>();
                // _BtnHint is private and set through Inspector, while _BtnHome and _BtnRetry are
                // public fields set directly.
                Inspector.Set(p.Hub, "_BtnHint", p.BtnHint);
                p.Hub._BtnHome = p.BtnHome;
                p.Hub._BtnRetry = p.BtnRetry;
                p.Ui = Add<UIManager>("UIManager", canvas.transform);
                var ui = p.Ui.transform;
                p.Hint = Popup<Hint>(ui, "BtnNext", "BtnPrev", "BtnRelease", "BtnResume", "BtnRetry", "Anim");
                var hintRoot = p.Hint.transform.Find("Root");
                // Hint opens while time stands still (Hub pauses first), so its root does not fade.
                UnityEngine.Object.DestroyImmediate(hintRoot.GetComponent<CanvasGroup>());
                // Each Hint button field is wired to the button of the same name made by Popup
                // under the root.
                foreach (var (field, child) in new[] { ("_BtnNext", "BtnNext"), ("_BtnPrev", "BtnPrev"), ("_BtnRelease", "BtnRelease"), ("_BtnResume", "BtnResume"), ("_BtnRetry", "BtnRetry") })
                    Inspector.Set(p.Hint, field, hintRoot.Find(child).GetComponent<Button>());
                Inspector.Set(p.Hint, "_TextPage", Add<Text>("TextPage", hintRoot));
                Inspector.Set(p.Hint, "_TextReleaseCoin", Add<Text>("TextReleaseCoin", hintRoot));
                Inspector.Set(p.Hint, "_ImageHint", Add<Image>("ImageHint", hintRoot));
                Inspector.Set(p.Hint, "_ReleaseImage", new[] { NewSprite(), NewSprite() });
                Inspector.Set(p.Hint, "_Anim", hintRoot.Find("Anim").gameObject.AddComponent<Animator>());
                p.GameOver = Popup<GameOver>(ui, "BtnHint", "BtnRevive");
                Inspector.Set(p.GameOver, "_BtnHint", Find(p.GameOver, "BtnHint"));
                Inspector.Set(p.GameOver, "_BtnRevive", Find(p.GameOver, "BtnRevive"));
                p.GameClear = Popup<GameClear>(ui, "BtnNext", "BtnRoulette", "BtnShop");
                foreach (var name in new[] { "BtnNext", "BtnRoulette", "BtnShop" }) Inspector.Set(p.GameClear, "_" + name, Find(p.GameClear, name));
                Inspector.Set(p.GameClear, "_BtnRouletteSprite", NewSprite());
                p.Review = Popup<Review>(ui, "BtnPositive", "BtnNegative");
                // Review's root gets a "Window" RectTransform child.
                Go("Window", p.Review.transform.Find("Root"), typeof(RectTransform));
                Inspector.Set(p.Review, "_BtnPositive", Find(p.Review, "BtnPositive"));
                Inspector.Set(p.Review, "_BtnNegative", Find(p.Review, "BtnNegative"));
                // The extra callback runs last inside the builder, so it can change or add to the
                // parts after all the defaults exist.
                extra?.Invoke(p);
            });
            // Change starts the load, and one Step runs the builder, so every field of p is set
            // when it is returned.
            SceneManager.Instance.Change("Stage" + no);
            Host.Step();
            return p;
        }
    }
}
