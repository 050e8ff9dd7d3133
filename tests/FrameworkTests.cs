/*
 * Exercises the game's shared systems in the headless host: sound pools and BGM fades, localized
 * text setters, text auto-sizing, ad wrappers, analytics event strings, sharing and screenshots,
 * pooled particle effects, double taps, drags and screen adjusters. Private fields and nested pool
 * types are filled by reflection or through Inspector, so components can be put together without
 * the editor. Results are read from component state, from the Printed log (OpenURL and analytics
 * lines), from PNG files under persistentDataPath, and from flags on IronSource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityGame.App.Manager;
using UnityGame.App.Presenter;
using UnityGame.Core;
using UnityGame.Core.Effect;
using UnityGame.Touch;
using UnityGame.Utility;
using UnityGame.Utility.Adjuster;
using Xunit;
using A = UnityGame.Ad;
using Level = UnityGame.App.Scene.Stage.Level;
using Adbrix = Analytics.Adbrix;
using GA = Analytics.GameAnalytics;
using static UnityGame.Utility.ScreenUtility;

namespace Tests;

public class FrameworkTests : GameTest
{
    /// <summary>
    /// Wraps Share's CreateScreenShot and SavePicture under names the test can call.
    /// </summary>
    class ShareProbe : Share
    {
        public void Shot(UnityAction<Sprite> cb) => CreateScreenShot(cb);
        public void Save(UnityAction cb) => SavePicture(cb);
    }

    /// <summary>
    /// Always plays the first prefab entry, index 0, through Activate.
    /// </summary>
    class Effects : EffectSystem
    {
        public GameObject Play(Vector3 p, Quaternion r, Transform parent = null) => Activate(0, p, r, parent);
    }

    /// <summary>
    /// Fills a nested pool type by reflection. The value goes into the first field GetFields
    /// returns and the count into Num, so the result depends on that field order.
    /// </summary>
    static object Pool(Type t, object value, int num)
    {
        var o = Activator.CreateInstance(t);
        t.GetFields()[0].SetValue(o, value);
        t.GetField("Num").SetValue(o, num);
        return o;
    }

    /// <summary>
    /// Makes count SoundPool entries, each with its own mono clip at 100 samples per second, so 0.5
    /// seconds gives 50 samples. The loop fills the array from the last index down.
    /// </summary>
    static Array Pools(int count, float seconds, int num)
    {
        var t = typeof(SoundSystem).GetNestedType("SoundPool", BindingFlags.NonPublic);
        var a = Array.CreateInstance(t, count);
        while (count-- > 0) a.SetValue(Pool(t, AudioClip.Create("c", (int)(seconds * 100), 1, 100, false), num), count);
        return a;
    }

    /// <summary>
    /// Builds SaveManager and SoundManager in one build. It sets a linear 0 to 1 fade curve, four
    /// BGM pools with Num 1 and two SE pools with Num 2, plus a PlayBgm object asking for the Menu
    /// track.
    /// </summary>
    static SoundManager Sound()
    {
        SoundManager sound = null;
        Host.Build(() =>
        {
            Add<SaveManager>("SaveManager");
            sound = Add<SoundManager>("SoundManager");
            Inspector.Set(sound, "_BgmCurve", AnimationCurve.Linear(0, 0, 1, 1));
            Inspector.Set(sound, "_PoolBgm", Pools(4, 10, 1));
            Inspector.Set(sound, "_PoolSe", Pools(2, 0.5f, 2));
            Inspector.Set(Add<PlayBgm>("PlayBgm"), "_Bgm", SoundManager.Bgm.Menu);
        });
        return sound;
    }

    [Fact]
    public void SoundFadesBgmPoolsSeAndKeepsMute()
    {
        var sound = Sound();
        var bgm = sound.transform.Find("Bgm").GetComponents<AudioSource>();
        // Nothing plays until the first frame, when PlayBgm starts Menu.
        Assert.Equal(-1, sound.PlayingBgm);
        Host.Step();
        Assert.Equal((int)SoundManager.Bgm.Menu, sound.PlayingBgm);
        Host.RunSeconds(0.5f);
        // Switching to Game1 crossfades. Half a second in, the old source bgm[1] and the new
        // source bgm[2] are both at 0.5; 1.1 seconds in, the old one has stopped and the new one
        // is at full volume.
        sound.PlayBgm(SoundManager.Bgm.Game1);
        Host.RunSeconds(0.5f);
        Assert.Equal(0.5f, bgm[1].volume, 3);
        Assert.Equal(0.5f, bgm[2].volume, 3);
        Host.RunSeconds(0.6f);
        Assert.Equal((false, true, 1f), (bgm[1].isPlaying, bgm[2].isPlaying, bgm[2].volume));
        // The second flag controls BGM: turning it off zeroes the playing source's volume on the
        // next frame. Further down, turning the first flag off makes PlaySe refuse, so that flag
        // controls SE.
        sound.SetSoundSetting(true, false);
        Host.Step();
        Assert.Equal(0f, bgm[2].volume);
        sound.SetSoundSetting(true, true);
        sound.PauseBgm();
        Assert.False(bgm[2].isPlaying);
        sound.ResumeBgm();
        Assert.True(bgm[2].isPlaying);
        // Stopping fades out within 1.1 seconds and PlayingBgm goes back to -1.
        sound.StopBgm(SoundManager.Bgm.None);
        Host.RunSeconds(1.1f);
        Assert.Equal((-1, false), (sound.PlayingBgm, bgm[2].isPlaying));

        var se = SoundManager.Se.Decide;
        // With Num 2 the first two overlapping plays of Decide take slots 0 and 1 and the third
        // returns -1. Stopping slot 0 frees it, so the next play gets 0 again.
        Assert.Equal(new[] { 0, 1, -1 }, new[] { sound.PlaySe(se), sound.PlaySe(se), sound.PlaySe(se) });
        sound.StopSe(se, 0);
        Assert.Equal((false, true, 0), (sound.IsPlayingSe(se, 0), sound.IsPlayingSe(se, 1), sound.PlaySe(se)));
        sound.SetSoundSetting(false, true);
        Assert.Equal(-1, sound.PlaySe(se));

        // After a reset and a fresh build the manager still reports Mute, and all its audio
        // sources start muted.
        sound.SoundMute();
        Assert.Empty(Host.Errors);
        Host.Reset();
        sound = Sound();
        Assert.True(sound.Mute && sound.GetComponentsInChildren<AudioSource>().All(s => s.mute));
    }

    [Fact]
    public void TextSetterShowsTheLanguagesTextPlacedWithDotsHidden()
    {
        // Clears TextData's static _Data so the JSON set below is what gets read. The finally
        // block puts the old value back for other tests.
        var data = typeof(TextData).GetField("_Data", BindingFlags.NonPublic | BindingFlags.Static);
        var kept = data.GetValue(null);
        data.SetValue(null, null);
        try
        {
            Application.systemLanguage = SystemLanguage.Japanese;
            Text text = null;
            TextMesh mesh = null;
            TextSetter Setter(Component c, string key, float scale) => Inspector.Set(Inspector.Set(c.gameObject.AddComponent<TextSetter>(), "_VariableName", key),
                "_Japanese", new TextSetter.Setting { _SetUp = true, _FontScale = scale, _Position = new Vector2(5, 6) });
            Host.Build(() =>
            {
                // With Japanese as the system language the _jp keys are used, and the escaped \n
                // in the JSON becomes a real newline. An unknown key such as "Nope" yields an
                // empty string.
                Inspector.Set(Add<TextData>("TextData"), "_Json", new TextAsset(@"{""Text"":{""A"":""en"",""A_jp"":""あ\\nい"",""B_jp"":""x<d>ab</d>y""}}"));
                Setter(text = Add<Text>("Text"), "A", 30);
                Setter((mesh = Add<TextMesh>("Mesh")).gameObject.AddComponent<TextMeshScalable>(), "B", 2);
            });
            Assert.Equal(("あ\nい", ""), (TextData.Get("A"), TextData.Get("Nope")));
            Host.Step();
            Assert.Equal(("あ\nい", 30, new Vector3(5, 6)), (text.text, text.fontSize, text.transform.localPosition));
            // Text inside the d tags stays in the main mesh text, "xaby". The child Dot mesh holds
            // a space for x and a dot for each of a and b.
            Assert.Equal(("xaby", 2f), (mesh.text, mesh.characterSize));
            Assert.Equal(" ・・", mesh.transform.Find("Dot").GetComponent<TextMesh>().text);
        }
        finally { data.SetValue(null, kept); }
    }

    [Fact]
    public void TextAdjusterFollowsThePreferredSizeAndShrinksToTheLimit()
    {
        var text = Add<Text>("Text");
        text.text = "abcd";
        text.fontSize = 20;
        Inspector.Set(Inspector.Set(text.gameObject.AddComponent<TextAdjuster>(), "_IsLimitWidth", true), "_LimitWidth", 100f);
        Host.Run(2);
        // In this host a character is half the font size wide and the height is 24 at size 20:
        // four characters at size 20 give 40 by 24.
        Assert.Equal(new Vector2(40, 24), text.rectTransform.sizeDelta);
        // Sixteen characters at size 20 would be 160 wide, past the 100 limit, so the size shrinks
        // to 12, giving 96. "ab" returns to size 20 and width 20.
        foreach (var (t, size) in new[] { ("abcdefghijklmnop", 12), ("ab", 20) })
        {
            text.text = t;
            Host.Step();
            Assert.Equal((size, t.Length * size / 2f), (text.fontSize, text.rectTransform.sizeDelta.x));
        }
    }

    [Fact]
    public void BannerAdsGoThroughTheirInstance()
    {
        int loads = 0, fails = 0;
        IronSourceEvents.onBannerAdLoadedEvent += () => loads++;
        IronSourceEvents.onBannerAdLoadFailedEvent += _ => fails++;
        var go = Go("Ads");
        var banner = go.AddComponent<A.IS.AdBanner>();
        var rect = go.AddComponent<A.IS.AdRectangle>();
        var popup = go.AddComponent<A.Admob.AdRectanglePopup>();
        Inspector.Set(rect, "_ShowCount", 0);
        Host.Step();
        // _CurrentInstance on the rectangle shows which ad component currently holds the shared
        // instance.
        A.AdBase Current() => Inspector.Get<A.AdBase>(rect, "_CurrentInstance");
        bool Shown(A.AdBase ad) => Inspector.Get<bool>(ad, "_IsShow");
        A.AdBanner.Show();
        Assert.True(Shown(banner) && Current() == banner);
        A.AdRectanglePopup.Load();
        Assert.Same(popup, Current());
        // At 640x960 the popup rectangle refuses to show. At 1080x1920 it shows, and hiding the
        // banner leaves it shown.
        Screen.SetResolution(640, 960, false);
        A.AdRectanglePopup.Show();
        Assert.False(Shown(popup));
        Screen.SetResolution(1080, 1920, false);
        A.AdRectanglePopup.Show();
        A.AdBanner.Hide();
        Assert.True(Shown(popup) && !Shown(banner));
        // Each round shows the rectangle, makes the next 12 banner loads fail and then hides it.
        // Rounds run 10 frames after hiding, and the last runs 30.
        for (int i = 1; i <= 5; i++)
        {
            A.AdRectangle.Show();
            Host.Run(10);
            Assert.True(IronSource.BannerVisible && Current() == rect);
            IronSource.FailBannerLoads = 12;
            A.AdRectangle.Hide();
            Assert.False(IronSource.BannerVisible);
            Host.Run(i < 5 ? 10 : 30);
        }
        Assert.Equal((1, 10), (loads, fails));
    }

    [Fact]
    public void FullScreenAdsCallBackAsAsked()
    {
        Host.Build(() => Go("Ads", null, typeof(A.IS.AdIronSource), typeof(A.IS.AdVideo), typeof(A.IS.AdInterstitial)));
        Host.Step();
        var available = new List<bool>();
        A.AdVideo.OnStream().Subscribe(available.Add);
        var log = "";
        // The rewarded video reports success with "c" and failure with "f".
        void Video() => A.AdVideo.Show(() => log += "c", true, () => log += "f");
        bool Loaded() => A.IS.AdInterstitial._IsLoad;
        A.AdVideo.Show(() => log += "C");
        A.AdInterstitial.Show(() => log += "I");
        Host.Step();
        // The interstitial callback lands before the video's in the same frame, and afterwards the
        // interstitial reports loaded again.
        Assert.Equal(("IC", true), (log, Loaded()));
        Video();
        A.AdInterstitial.Show(() => log += "i");
        Host.Step();
        Assert.Equal(("ICci", false), (log, Loaded()));
        // With the reward skipped the video takes its failure path, and the interstitial is loaded
        // again afterwards.
        IronSource.SkipReward = true;
        Video();
        Host.Step();
        Assert.True(Loaded());
        // Once the video is marked unavailable, the next Video call fails straight to "f". The
        // availability stream has then seen true followed by false.
        IronSource.SetRewardedVideoAvailable(false);
        Host.Step();
        Video();
        Host.Step();
        Assert.Equal("ICciff", log);
        Assert.Equal(new[] { true, false }, available);
    }

    [Fact]
    public void AnalyticsSendAdbrixNamesAndProgressionStatuses()
    {
        // The number is zero-padded to three digits, so 7 prints as 007 and 123 stays as is. The
        // DEBUG retention prints nothing, so only three Adbrix lines are expected.
        Adbrix.FirstTimeExperience(Adbrix.Type.Hint3, Level.NORMAL, 7);
        Adbrix.Retention(Adbrix.Type.Clear, Level.NIGHTMARE, 123);
        Adbrix.Retention(Adbrix.Type.Select, Level.DEBUG, 1);
        Adbrix.FirstTimeExperience("Tutorial");
        // Each GameAnalytics status prints its name with the three progression parts, in enum
        // order.
        foreach (var s in Enum.GetValues<GA.Status>()) GA.NewProgressionEvent(s, "1", "2", "3");
        Assert.Equal(new[] { "Adbrix.firstTimeExperience 5-007-3", "Adbrix.retention 8-123-9", "Adbrix.firstTimeExperience Tutorial" }
            .Concat(new[] { "Start", "Complete", "Fail", "Undefined" }.Select(s => $"GameAnalytics.NewProgressionEvent {s} 1 2 3")), Lines());
    }

    string[] Lines() => Printed.Split('\n', StringSplitOptions.RemoveEmptyEntries);

    /// <summary>
    /// Reads width and height from the PNG IHDR chunk, which holds them as big-endian 32-bit values
    /// at bytes 16 and 20. Taking only the low two bytes of each covers sizes below 65536.
    /// </summary>
    static (int, int) PngSize(params string[] path)
    {
        var b = File.ReadAllBytes(Path.Combine(path.Prepend(Application.persistentDataPath).ToArray()));
        return (b[18] << 8 | b[19], b[22] << 8 | b[23]);
    }

    [Fact]
    public void ShareTweetsAndWritesImages()
    {
        ShareProbe share = null;
        Host.Build(() =>
        {
            Inspector.Set(Add<TextData>("TextData"), "_Json", Resources.Load<TextAsset>("Text"));
            var prefab = Go("ShareRender");
            Add<Camera>("Camera", prefab.transform);
            Add<Image>("Item", prefab.transform);
            // _IsInit is set false before start, and the render prefab with a camera and an Image
            // is given as an asset.
            share = Inspector.Set(Inspector.Set(Add<ShareProbe>("Share"), "_IsInit", false), "_PrefabCanvasShareRender", Host.Asset(prefab));
        });
        Host.Step();
        share.GameClear(3);
        share.GameOver(4);
        share.Goods(NewSprite(), true);
        Host.Step();
        // After the three share calls share.png is 512 by 512.
        Assert.Equal((512, 512), PngSize("images", "share.png"));
        // Clear and game-over tweets add the play-video line; the goods tweet ends with the URL
        // line only.
        string url = " #game\nYOUR_SHARE_URL", video = url + "\nCheck out the play video!";
        var tweets = new[] { "I cleared stage 3!" + video, "I lost on stage 4..." + video, "I got this from the capsule gacha!" + url };
        Assert.Equal(tweets.Select(t => "OpenURL https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(t)), Lines());
        Sprite shot = null;
        share.Shot(s => shot = s);
        Host.Step();
        // The screenshot overwrites share.png at 1080 by 1750, and the sprite is 1750 high.
        Assert.Equal(((1080, 1750), 1750f), (PngSize("images", "share.png"), shot.rect.height));
        share.Save(() => shot = null);
        Host.Step();
        // Saving writes Pictures/save.png at the same size and then runs the callback, which
        // clears shot.
        Assert.Equal((1080, 1750), PngSize("Pictures", "save.png"));
        Assert.Null(shot);
    }

    [Fact]
    public void PooledEffectsGoBackWhenTheirParticlesEnd()
    {
        Effects effects = null;
        Host.Build(() =>
        {
            var prefab = Go("Effect", null, typeof(EffectParticle));
            Add<ParticleSystem>("Particle", prefab.transform);
            effects = Add<Effects>("Effects");
            // Adds one PoolData entry for the prefab with Num 2 to the private _Prefabs list.
            Inspector.Get<IList>(effects, "_Prefabs").Add(Pool(typeof(EffectSystem).GetNestedType("PoolData", BindingFlags.NonPublic), Host.Asset(prefab), 2));
        });
        Host.Step();
        var parent = Go("Parent").transform;
        var fx = effects.Play(new Vector3(1, 2, 3), Quaternion.Euler(0, 0, 90), parent);
        Assert.Equal((true, new Vector3(1, 2, 3), 90f, parent), (fx.activeSelf, fx.transform.position, fx.transform.eulerAngles.z, fx.transform.parent));
        // The effect stays active at 0.9 seconds. By 1.1 seconds its particles have ended, so it
        // is inactive and reparented under the effect system.
        Host.RunSeconds(0.9f);
        Assert.True(fx.activeSelf);
        Host.RunSeconds(0.2f);
        Assert.Equal((false, effects.transform), (fx.activeSelf, fx.transform.parent));
        // Two more plays are served from the pool, leaving exactly two children, each with one
        // EffectParticle.
        effects.Play(default, Quaternion.identity);
        effects.Play(default, Quaternion.identity);
        Assert.Equal((2, 2), (effects.transform.childCount, effects.GetComponentsInChildren<EffectParticle>().Length));
    }

    /// <summary>
    /// Screen points on a 1080x1920 screen: the center and 480 pixels above and below it.
    /// </summary>
    static readonly Vector3 Center = new Vector3(540, 960), Above = new Vector3(540, 1440), Below = new Vector3(540, 480);

    /// <summary>
    /// Press, hold for frames, move, hold two more frames only on longer touches, then release and
    /// step once.
    /// </summary>
    static void Touch(Vector3 from, Vector3 to, int frames = 1)
    {
        Input.Press(from);
        Host.Run(frames);
        Input.Move(to);
        Host.Run(frames > 1 ? 2 : 0);
        Input.Release(to);
        Host.Step();
    }

    /// <summary>
    /// Puts a BoxCollider2D at world height y and adds the component under test to the same object.
    /// </summary>
    static T OnBox<T>(string name, float y) where T : Component
    {
        var box = Add<BoxCollider2D>(name);
        box.transform.position = new Vector3(0, y);
        return box.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// An orthographic main camera at z -10, so screen points map onto the z = 0 plane.
    /// </summary>
    static void MainCamera()
    {
        var cam = Add<Camera>("Camera");
        cam.tag = "MainCamera";
        cam.orthographic = true;
        cam.transform.position = new Vector3(0, 0, -10);
    }

    [Fact]
    public void DoubleClickAndDoubleTouch()
    {
        MainCamera();
        var click = Add<DoubleClick>("Click");
        var touch = OnBox<DoubleTouch2D>("Touch", 0);
        var got = new List<string>();
        void On(IObservable<Vector3> o, string k) => o.Subscribe(p => got.Add(k + p));
        On(click.OnDoubleClickDown(), "CD");
        On(click.OnDoubleClickUp(), "CU");
        On(touch.OnDoubleTouchDown(), "TD");
        On(touch.OnDoubleTouchUp(), "TU");
        // Each pass waits half a second so the previous pass cannot pair with it, taps, waits 5
        // frames, then taps twice quickly. The Above point misses the box at y 0, so only the
        // double click fires there, while the double touch fires once, at zero.
        foreach (var at in new[] { Center, Above })
        {
            Host.RunSeconds(0.5f);
            Touch(at, at);
            Host.Run(5);
            Touch(at, at);
            Touch(at, at);
        }
        Assert.Equal(new[] { "CD" + Above, "CD" + Center, "CU" + Above, "CU" + Center, "TD" + Vector3.zero, "TU" + Vector3.zero }, got.OrderBy(g => g));
    }

    /// <summary>
    /// Records every start, drag and end position sent by a component that implements all three
    /// drag interfaces.
    /// </summary>
    class Rec
    {
        public List<Vector3> S = new(), D = new(), E = new();
        public Rec(Component c)
        {
            ((IObservableDragStart)c).OnDragStart().Subscribe(S.Add);
            ((IObservableDrag)c).OnDrag().Subscribe(D.Add);
            ((IObservableDragEnd)c).OnDragEnd().Subscribe(E.Add);
        }
    }

    [Fact]
    public void DragsSendStartMoveAndEnd()
    {
        MainCamera();
        var drag = new Rec(OnBox<Drag2D>("Drag", 0));
        var tap = new Rec(Inspector.Set(OnBox<Drag2DLongTap>("LongTap", -2.5f), "_ThresholdSenconds", 0.5f));
        var free = new Rec(Add<Drag2DNoCollider>("Free"));
        var persp = new Rec(Add<DragPerspective>("Perspective"));
        Host.Step();
        // Dragging 480 pixels up moves 2.5 world units with this camera. Drag2D starts at 0 and
        // ends at 2.5; the free drag reports the same points with z -10, and the perspective drag
        // starts at zero.
        Touch(Center, Above, 2);
        // Two holds on the lower box, of 10 and 40 frames, yield a single long-tap drag, starting
        // and ending at -2.5.
        Touch(Below, Below, 10);
        Touch(Below, Below, 40);
        Vector3 up = new Vector3(0, 2.5f), low = -up, z = new Vector3(0, 0, 10);
        Assert.Equal((Vector3.zero, up, low, low), (drag.S.Single(), drag.E.Single(), tap.S.Single(), tap.E.Single()));
        Assert.Equal((-z, up - z, low - z, Vector3.zero, up), (free.S[0], free.E[0], free.E[2], persp.S[0], persp.E[0]));
        Assert.True(drag.D.Contains(up) && tap.D.Contains(low) && free.D.Contains(up - z) && persp.D.Contains(up));
    }

    [Fact]
    public void ScreenAdjustersFollowTallAndUsualScreens()
    {
        // Density and safe-area margins are read once and reused for both screen heights.
        float d = GetDensity();
        int head = (int)SafeAreaMarginHeader, foot = (int)SafeAreaMarginFooter;
        Screen.SetResolution(640, 960, false);
        Assert.True(IsIphone4() && !IsIphone5());
        // A height of 1920 is the usual screen and 2340 counts as vertically long.
        foreach (var (h, tall) in new[] { (1920, false), (2340, true) })
        {
            Screen.SetResolution(1080, h, false);
            var ui = new RectTransform[4];
            CanvasScaler scaler = null;
            Host.Build(() =>
            {
                Add<Resolution>("Resolution");
                (scaler = Go("Canvas", null, typeof(CanvasScaler), typeof(CanvasAspectSetter)).GetComponent<CanvasScaler>()).matchWidthOrHeight = 1;
                for (int i = 0; i < 4; i++)
                {
                    ui[i] = Go("Ui", null, typeof(RectTransform), i < 3 ? typeof(SafeAreaSetter) : typeof(AnchorFooter)).GetComponent<RectTransform>();
                    ui[i].anchoredPosition = new Vector2(0, i == 0 ? 100 : -100);
                    ui[i].sizeDelta = new Vector2(100, 1000);
                }
                Inspector.Set(ui[2].GetComponent<SafeAreaSetter>(), "_IsScaling", true);
            });
            Host.Step();
            // ScalingHeight scales by h/1920, so 100 becomes 121 at 2340 after integer division.
            // ScalingAspect is 1 at 1920.
            Assert.Equal((tall, h * 100 / 1920, 100, (int)(1080 / d), 1080f / h * 16 / 9), (IsVerticallyLong(), ScalingHeight(100), ScalingWidth(100), GetNativeWidth(), ScalingAspect()));
            // On the tall screen the aspect setter switches matchWidthOrHeight from the 1 set
            // above to 0.
            Assert.Equal((h, 30, tall ? 0f : 1f), (Resolution.DefaultHeight, Application.targetFrameRate, scaler.matchWidthOrHeight));
            // On tall screens the safe-area setters move the top element down by the header margin
            // and the lower ones up by the footer margin. The scaling one also shrinks its height
            // by both margins.
            Assert.Equal(tall ? new[] { 100f - head, foot - 100f, foot - head - 100f, 1000f - head - foot } : new[] { 100f, -100, -100, 1000 },
                new[] { ui[0].anchoredPosition.y, ui[1].anchoredPosition.y, ui[2].anchoredPosition.y, ui[2].sizeDelta.y });
            // The footer anchor sits at 250 density units, raised by the footer margin on tall
            // screens.
            Assert.Equal(250 * d + (tall ? foot : 0), ui[3].anchoredPosition.y, 3);
        }
    }
}
