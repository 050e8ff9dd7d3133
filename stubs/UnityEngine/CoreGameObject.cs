// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour (no engine here): components, active state,
// tags, and the lifecycle messages Unity sends by name (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static List<GameObject> _All = new List<GameObject>();
        internal readonly List<Component> _Components = new List<Component>();
        internal Host.SceneData _Scene;
        bool _ActiveSelf;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null, true) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : null, true)
        {
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal GameObject(string name, Type transformType, bool active)
        {
            this.name = name;
            _ActiveSelf = active;
            var tr = transformType == typeof(RectTransform) ? new RectTransform() : new Transform();
            tr._GameObject = this;
            _Components.Add(tr);
            _Scene = Host.CurrentScene;
            _All.Add(this);
        }

        public Transform transform => (Transform)_Components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the tag
        /// manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => _ActiveSelf;
        public bool activeInHierarchy => _ActiveSelf && (transform._Parent == null || transform._Parent.gameObject.activeInHierarchy);
        public Scene scene => new Scene(transform.root.gameObject._Scene);
        internal bool IsAsset => transform.root.gameObject._Scene == Host.AssetScene;

        public void SetActive(bool value)
        {
            if (_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            _ActiveSelf = value;
            if (!was && activeInHierarchy) Host.Awaken(this);
            else if (was && !activeInHierarchy) Host.Deactivate(this);
        }

        internal void MoveToScene(Host.SceneData scene)
        {
            _Scene = scene;
            foreach (var c in transform._Children) c.gameObject.MoveToScene(scene);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (var attr in type.GetCustomAttributes(true).Where(a => a.GetType().Name == "RequireComponent"))
            {
                var types = attr.GetType().GetFields().Select(f => f.GetValue(attr)).OfType<Type>().Where(t => typeof(Component).IsAssignableFrom(t));
                foreach (var req in types)
                {
                    if (req == typeof(RectTransform)) { if (transform is not RectTransform) Transform.ReplaceWithRect(this); }
                    else if (GetComponent(req) == null) AddComponent(req);
                }
            }
            if (type == typeof(RectTransform))
            {
                if (transform is not RectTransform) Transform.ReplaceWithRect(this);
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c._GameObject = this;
            InitSerializedFields(c);
            _Components.Add(c);
            if (activeInHierarchy) Host.Awaken(this);
            return c;
        }

        public T GetComponent<T>() => _Components.Where(c => !c._Destroyed).OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => _Components.FirstOrDefault(c => !c._Destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => _Components.Where(c => !c._Destroyed).OfType<T>().ToArray();

        IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform._Children.ToArray())
                foreach (var g in child.gameObject.Tree(includeInactive)) yield return g;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t._Parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>
        /// An undefined tag gives null here, while Unity throws; inactive objects are skipped, as
        /// in Unity.
        /// </summary>
        public static GameObject FindWithTag(string tag) => _All.FirstOrDefault(g => !g._Destroyed && !g.IsAsset && g.tag == tag && g.activeInHierarchy);
        /// <summary>
        /// Only the object's own name is compared; Unity's Find also accepts a slash-separated
        /// hierarchy path.
        /// </summary>
        public static GameObject Find(string name) => _All.FirstOrDefault(g => !g._Destroyed && !g.IsAsset && g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject _GameObject;
        internal bool _Awoken, _Started, _OnEnabled;

        public GameObject gameObject => _GameObject;
        public Transform transform => _GameObject.transform;
        public string tag { get => _GameObject.tag; set => _GameObject.tag = value; }
        internal override string GetName() => _GameObject.name;
        internal override void SetName(string value) => _GameObject.name = value;
        public T GetComponent<T>() => _GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _GameObject.GetComponent(type);
        public T[] GetComponents<T>() => _GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _GameObject.GetComponentInParent<T>();

        /// <summary>Stand-in-only: built-in components advance here once a frame.</summary>
        internal virtual void EngineUpdate() { }
        internal virtual bool IsRunning => _GameObject.activeInHierarchy;
    }

    public class Behaviour : Component
    {
        bool _Enabled = true;

        public bool enabled
        {
            get => _Enabled;
            set
            {
                if (_Enabled == value) return;
                _Enabled = value;
                if (this is MonoBehaviour mb && _Awoken && !_Destroyed && gameObject.activeInHierarchy)
                {
                    if (value) Host.Awaken(gameObject);
                    else if (_OnEnabled) { _OnEnabled = false; Host.Send(mb, "OnDisable"); }
                }
            }
        }

        public bool isActiveAndEnabled => _Enabled && gameObject.activeInHierarchy;
        internal override bool IsRunning => isActiveAndEnabled;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine._Done = true; }
        public void StopCoroutine(IEnumerator routine) => Host.StopCoroutines(this, routine);
        public void StopAllCoroutines() => Host.StopCoroutines(this, null);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _Owner;
        internal IEnumerator _Routine;
        internal object _Wait;
        internal float _WakeTime;
        internal int _StepFrame;
        internal bool _Done;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _Seconds;
        public WaitForSeconds(float seconds) { _Seconds = seconds; }
    }
}
