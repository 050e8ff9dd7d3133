// Stand-in for Unity's Playables (no engine here): a PlayableDirector plays its asset's playable for the asset's
// duration in frame time (on awake, or when told), then stops and raises stopped; exposed references resolve through it.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine
{
    public struct PropertyName : IEquatable<PropertyName>
    {
        readonly string _Name;
        public PropertyName(string name) { _Name = name; }
        public static implicit operator PropertyName(string name) => new PropertyName(name);
        public bool Equals(PropertyName other) => _Name == other._Name;
        public override bool Equals(object o) => o is PropertyName p && Equals(p);
        public override int GetHashCode() => _Name?.GetHashCode() ?? 0;
    }

    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(PropertyName id, out bool idValid);
    }

    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                var value = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid) return value as T;
            }
            return null;
        }
    }
}

namespace UnityEngine.Playables
{
    /// <summary>
    /// Carries no fields here, unlike Unity's FrameData, which reports frame timing such as
    /// deltaTime.
    /// </summary>
    public struct FrameData { }

    public struct PlayableGraph
    {
        internal IExposedPropertyTable _Resolver;
        public IExposedPropertyTable GetResolver() => _Resolver;
    }

    public struct Playable
    {
        internal PlayableBehaviour _Behaviour;
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        T _Behaviour;
        /// <summary>
        /// Ignores graph and inputCount, so the playable belongs to no graph and has no inputs.
        /// Unity's version adds the playable to the graph with that many inputs.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => new ScriptPlayable<T> { _Behaviour = new T() };
        public T GetBehaviour() => _Behaviour;
        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable { _Behaviour = playable._Behaviour };
    }

    public abstract class PlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        /// <summary>Seconds; stand-in settable (no timeline clips here).</summary>
        public virtual double duration { get; set; }
    }

    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        readonly List<PropertyName> _Names = new List<PropertyName>();
        readonly List<Object> _Values = new List<Object>();
        [NonSerialized] Playable _Playable;
        bool _HasGraph, _Awoken, _Playing;
        double _Time;

        public event Action<PlayableDirector> stopped;
        public PlayableAsset playableAsset { get; set; }

        void Call(Action<PlayableBehaviour> call)
        {
            var b = _Playable._Behaviour;
            if (b != null) Debug.Catch(() => call(b));
        }

        public void Play()
        {
            if (_Playing) return;
            if (!_HasGraph)
            {
                _HasGraph = true;
                _Time = 0;
                _Playable = playableAsset != null ? playableAsset.CreatePlayable(new PlayableGraph { _Resolver = this }, gameObject) : default;
                Call(b => b.OnGraphStart(_Playable));
            }
            _Playing = true;
            Call(b => b.OnBehaviourPlay(_Playable, default));
        }

        public void Pause()
        {
            if (!_Playing) return;
            _Playing = false;
            Call(b => b.OnBehaviourPause(_Playable, default));
        }

        public void Stop()
        {
            if (!_HasGraph) return;
            Pause();
            Call(b => b.OnGraphStop(_Playable));
            _HasGraph = false;
            _Playable = default;
            _Time = 0;
            Debug.Catch(() => stopped?.Invoke(this));
        }

        internal override void EngineUpdate()
        {
            if (!_Awoken)
            {
                _Awoken = true;
                Play();
            }
            if (!_Playing) return;
            Call(b => b.PrepareFrame(_Playable, default));
            _Time += Time.deltaTime;
            if (_Time >= (playableAsset != null ? playableAsset.duration : 0)) Stop();
        }

        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            int i = _Names.IndexOf(id);
            idValid = i >= 0;
            return idValid ? _Values[i] : null;
        }

        public void SetReferenceValue(PropertyName id, Object value)
        {
            int i = _Names.IndexOf(id);
            if (i >= 0) _Values[i] = value;
            else
            {
                _Names.Add(id);
                _Values.Add(value);
            }
        }
    }
}
