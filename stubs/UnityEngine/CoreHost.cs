// Stand-in for Unity's player loop, Time and scenes (no engine here). Host is stand-in-only API: the program that
// embeds these scripts drives frames, registers scene builders and resets the engine between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// deltaTime is the host's step times timeScale with no maximumDeltaTime cap, and
    /// fixedDeltaTime, realtimeSinceStartup and unscaledTime are absent, unlike Unity.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Host
    {
        internal sealed class SceneData
        {
            public string Name;
            public int BuildIndex, Handle;
        }

        static readonly Dictionary<string, Action> _Builders = new Dictionary<string, Action>();
        static readonly List<string> _BuildOrder = new List<string>();
        internal static readonly List<SceneData> _Scenes = new List<SceneData>();
        static readonly List<(string name, LoadSceneMode mode, bool unload)> _SceneRequests = new List<(string, LoadSceneMode, bool)>();
        static readonly List<Coroutine> _Coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> _Destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> _Methods = new Dictionary<(Type, string), MethodInfo>();
        static int _Deferring, _NextHandle;
        static bool _InFrame;
        internal static SceneData DontDestroyScene = new SceneData { Name = "DontDestroyOnLoad", BuildIndex = -1 };
        internal static SceneData AssetScene = new SceneData { Name = "Assets", BuildIndex = -1 };
        internal static SceneData ActiveScene, BuildingScene;
        internal static SceneData CurrentScene => BuildingScene ?? ActiveScene;

        /// <summary>Exceptions that scripts threw in callbacks (Unity logs them and goes on).</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();

        public static event Action FrameStarting, Ticked, FrameEnded, Resetting;

        static Host()
        {
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            Reset();
        }

        public static void Reset()
        {
            foreach (var go in GameObject._All.ToArray()) if (!go._Destroyed && go.transform._Parent == null) DestroyGameObject(go);
            GameObject._All.Clear();
            _Builders.Clear();
            _BuildOrder.Clear();
            _Scenes.Clear();
            _SceneRequests.Clear();
            _Coroutines.Clear();
            _Destroys.Clear();
            _Deferring = 0;
            _InFrame = false;
            Time.deltaTime = Time.unscaledDeltaTime = Time.time = 0;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Errors.Clear();
            BuildingScene = null;
            ActiveScene = NewScene("Untitled");
            Raise(Resetting);
        }

        public static void RegisterScene(string name, Action build)
        {
            _Builders[name] = build;
            if (!_BuildOrder.Contains(name)) _BuildOrder.Add(name);
        }

        /// <summary>Runs a builder with Awake/OnEnable held back until the objects and their fields are all set, as a scene load does.</summary>
        public static void Build(Action build)
        {
            _Deferring++;
            try { build(); }
            finally { _Deferring--; }
            if (_Deferring == 0) foreach (var go in GameObject._All.ToArray()) if (go.transform._Parent == null) Awaken(go);
        }

        /// <summary>Makes an object a project asset (a prefab): it gets no messages, Find skips it, scene loads keep it.</summary>
        public static T Asset<T>(T obj) where T : Object
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            go?.transform.root.gameObject.MoveToScene(AssetScene);
            return obj;
        }

        public static void Run(int frames, float dt = 1f / 60f) { for (int i = 0; i < frames; i++) Step(dt); }

        public static void RunSeconds(float seconds, float dt = 1f / 60f) => Run((int)Math.Ceiling(seconds / dt - 1e-4), dt);

        /// <summary>
        /// A step sends no FixedUpdate and runs no physics, unlike Unity's player loop; Start,
        /// Update, coroutines, LateUpdate and end-of-frame coroutines otherwise come in Unity's
        /// order.
        /// </summary>
        public static void Step(float dt = 1f / 60f)
        {
            ProcessScenes();
            _InFrame = true;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Raise(FrameStarting);
            foreach (var mb in Behaviours().Where(m => m._Awoken && !m._Started && m.isActiveAndEnabled).ToList())
            {
                if (!mb._Destroyed && mb.isActiveAndEnabled)
                {
                    mb._Started = true;
                    if (Send(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
                }
            }
            foreach (var c in AllComponents())
            {
                if (c._Destroyed || !c.IsRunning) continue;
                c.EngineUpdate();
                if (c is MonoBehaviour mb && mb._Started) Send(mb, "Update");
            }
            RunCoroutines(false);
            Raise(Ticked);
            foreach (var mb in Behaviours().Where(m => m._Started && m.isActiveAndEnabled).ToList()) if (!mb._Destroyed && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
            RunCoroutines(true);
            foreach (var d in _Destroys.Where(d => d.time <= Time.time).ToList())
            {
                _Destroys.Remove(d);
                DestroyNow(d.obj);
            }
            _InFrame = false;
            ProcessScenes();
            Raise(FrameEnded);
        }

        public static void Pause(bool pause)
        {
            foreach (var mb in Behaviours().Where(m => m.isActiveAndEnabled).ToList()) Send(mb, "OnApplicationPause", pause);
        }

        public static void Focus(bool focus)
        {
            foreach (var mb in Behaviours().Where(m => m.isActiveAndEnabled).ToList()) Send(mb, "OnApplicationFocus", focus);
            Application.RaiseFocusChanged(focus);
        }

        static List<Component> AllComponents() => GameObject._All.Where(g => !g.IsAsset).ToArray().SelectMany(g => g._Components.ToArray()).ToList();
        static IEnumerable<MonoBehaviour> Behaviours() => AllComponents().OfType<MonoBehaviour>();

        static void Raise(Action action)
        {
            if (action == null) return;
            foreach (Action a in action.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { Report(e); }
            }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        /// <summary>Sends a message as Unity does: the most derived method of that name, private ones in base classes too.</summary>
        internal static object Send(MonoBehaviour mb, string method, params object[] args)
        {
            var key = (mb.GetType(), method);
            if (!_Methods.TryGetValue(key, out var info))
            {
                for (var t = mb.GetType(); t != typeof(MonoBehaviour) && info == null; t = t.BaseType)
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length <= args.Length);
                _Methods[key] = info;
            }
            if (info == null) return null;
            try { return info.Invoke(mb, info.GetParameters().Length == 0 ? null : args); }
            catch (Exception e) { Report(e); return null; }
        }

        internal static void Awaken(GameObject go)
        {
            if (_Deferring > 0 || go._Destroyed || !go.activeInHierarchy || go.IsAsset) return;
            foreach (var c in go._Components.ToArray())
            {
                if (c is not MonoBehaviour mb || mb._Destroyed) continue;
                if (!mb._Awoken)
                {
                    mb._Awoken = true;
                    Send(mb, "Awake");
                }
                if (!mb._Destroyed && !mb._OnEnabled && mb.enabled && go.activeInHierarchy)
                {
                    mb._OnEnabled = true;
                    Send(mb, "OnEnable");
                }
            }
            foreach (var child in go.transform._Children.ToArray()) Awaken(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go._Components.ToArray())
            {
                if (c is not MonoBehaviour mb) continue;
                foreach (var co in _Coroutines.Where(x => x._Owner == mb)) co._Done = true;
                if (mb._OnEnabled)
                {
                    mb._OnEnabled = false;
                    Send(mb, "OnDisable");
                }
            }
            foreach (var child in go.transform._Children.ToArray()) if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is null) return;
            _Destroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case null: return;
                case GameObject go: DestroyGameObject(go); break;
                case Transform t: DestroyGameObject(t.gameObject); break;
                case Component c: DestroyComponent(c); break;
                default: obj._Destroyed = true; break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go._Destroyed) return;
            if (go.activeInHierarchy) Deactivate(go);
            foreach (var child in go.transform._Children.ToArray()) DestroyGameObject(child.gameObject);
            foreach (var c in go._Components.Skip(1).ToArray()) DestroyComponent(c);
            go.transform._Parent?._Children.Remove(go.transform);
            go.transform._Destroyed = true;
            go._Destroyed = true;
            GameObject._All.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c._Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                foreach (var co in _Coroutines.Where(x => x._Owner == mb)) co._Done = true;
                if (mb._OnEnabled) { mb._OnEnabled = false; Send(mb, "OnDisable"); }
                if (mb._Awoken) Send(mb, "OnDestroy");
            }
            c._Destroyed = true;
            c.gameObject._Components.Remove(c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { _Owner = owner, _Routine = routine };
            // On an inactive object this hands back an already finished coroutine and logs
            // nothing, whereas Unity logs an error.
            if (!owner.gameObject.activeInHierarchy) { co._Done = true; return co; }
            _Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in _Coroutines.Where(x => x._Owner == owner && (routine == null || x._Routine == routine))) co._Done = true;
        }

        static void Advance(Coroutine co)
        {
            co._StepFrame = Time.frameCount;
            bool more;
            try { more = co._Routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { co._Done = true; return; }
            co._Wait = co._Routine.Current;
            if (co._Wait is WaitForSeconds w) co._WakeTime = Time.time + w._Seconds;
            else if (co._Wait is IEnumerator nested) co._Wait = StartCoroutine(co._Owner, nested);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in _Coroutines.ToList())
            {
                if (co._Done || co._Owner._Destroyed || !co._Owner.gameObject.activeInHierarchy) { co._Done = true; continue; }
                if (co._Wait is WaitForEndOfFrame != endOfFrame) continue;
                bool ready = co._Wait switch
                {
                    WaitForEndOfFrame => true,
                    WaitForSeconds => Time.time >= co._WakeTime,
                    Coroutine inner => inner._Done,
                    _ => co._StepFrame < Time.frameCount,
                };
                if (ready) Advance(co);
            }
            _Coroutines.RemoveAll(co => co._Done);
        }

        static SceneData NewScene(string name)
        {
            var scene = new SceneData { Name = name, BuildIndex = _BuildOrder.IndexOf(name), Handle = ++_NextHandle };
            _Scenes.Add(scene);
            return scene;
        }

        internal static void RequestScene(string name, LoadSceneMode mode, bool unload)
        {
            _SceneRequests.Add((name, mode, unload));
            // A request made outside a frame loads at once here; Unity's LoadScene completes on a
            // later frame.
            if (!_InFrame && _Deferring == 0) ProcessScenes();
        }

        static void ProcessScenes()
        {
            while (_SceneRequests.Count > 0)
            {
                var (name, mode, unload) = _SceneRequests[0];
                _SceneRequests.RemoveAt(0);
                if (unload)
                {
                    var scene = _Scenes.FirstOrDefault(s => s.Name == name);
                    if (scene == null) continue;
                    foreach (var go in GameObject._All.Where(g => g._Scene == scene && g.transform._Parent == null).ToList()) DestroyGameObject(go);
                    // Unloading the last loaded scene is allowed here and can leave no active
                    // scene; Unity refuses to unload the last scene.
                    _Scenes.Remove(scene);
                    if (ActiveScene == scene) ActiveScene = _Scenes.FirstOrDefault();
                    continue;
                }
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var go in GameObject._All.Where(g => g._Scene != DontDestroyScene && g._Scene != AssetScene && g.transform._Parent == null).ToList()) DestroyGameObject(go);
                    _Scenes.Clear();
                    _Destroys.RemoveAll(d => d.obj._Destroyed);
                }
                var loaded = NewScene(name);
                if (mode == LoadSceneMode.Single || ActiveScene == null) ActiveScene = loaded;
                BuildingScene = loaded;
                // A name with no registered builder still loads as an empty scene here; Unity logs
                // an error and loads nothing for a scene missing from the build settings.
                try { Build(() => { if (_Builders.TryGetValue(name, out var build)) build(); }); }
                catch (Exception e) { Report(e); }
                finally { BuildingScene = null; }
                SceneManager.RaiseLoaded(new Scene(loaded), mode);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    /// <summary>
    /// Offers only name and buildIndex; Unity's Scene also has isLoaded, path, rootCount and
    /// GetRootGameObjects.
    /// </summary>
    public struct Scene
    {
        internal Host.SceneData _Data;
        internal Scene(Host.SceneData data) { _Data = data; }
        public string name => _Data?.Name;
        public int buildIndex => _Data?.BuildIndex ?? -1;
        public static bool operator ==(Scene a, Scene b) => a._Data == b._Data;
        public static bool operator !=(Scene a, Scene b) => a._Data != b._Data;
        public override bool Equals(object o) => o is Scene s && s._Data == _Data;
        public override int GetHashCode() => _Data?.Handle ?? 0;
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene s, LoadSceneMode m) => sceneLoaded?.Invoke(s, m);

        public static int sceneCount => Host._Scenes.Count;
        public static Scene GetActiveScene() => new Scene(Host.ActiveScene);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Host.RequestScene(sceneName, mode, false);
        public static AsyncOperation UnloadSceneAsync(string sceneName) { Host.RequestScene(sceneName, LoadSceneMode.Additive, true); return new AsyncOperation(); }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's, it exposes no isDone, progress or completed event; the unload is run by Host
    /// whether or not anything waits on it.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }
}
