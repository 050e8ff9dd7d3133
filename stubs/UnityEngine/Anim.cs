// Stand-in for Unity's AnimationCurve, Keyframe, Animator and ParticleSystem (no engine here): curves evaluate as Unity's
// (Hermite between keys by their tangents, clamped at the ends); a particle system is alive for its duration.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] _Keys;
        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { _Keys = keys.OrderBy(k => k.time).ToArray(); }

        public float Evaluate(float time)
        {
            if (_Keys.Length == 0) return 0f;
            if (time <= _Keys[0].time) return _Keys[0].value;
            for (int i = 1; i < _Keys.Length; i++)
            {
                Keyframe a = _Keys[i - 1], b = _Keys[i];
                if (time >= b.time) continue;
                float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
                return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (3 * s2 - 2 * s3) * b.value + (s3 - s2) * dt * b.inTangent;
            }
            return _Keys[_Keys.Length - 1].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            // When timeStart equals timeEnd, the slope divides by zero and two keys are kept;
            // Unity returns a one-key curve there.
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, slope, slope), new Keyframe(timeEnd, valueEnd, slope, slope));
        }
    }

    public enum AnimatorUpdateMode { UnscaledTime = 2 }

    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode { get; set; }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Each system lasts one scaled second and never loops; Unity's duration comes from the
        /// main module, five seconds by default.
        /// </summary>
        float _Duration = 1f, _Time;
        bool _Playing;

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play(bool withChildren = true)
        {
            foreach (var p in Systems(withChildren).Where(p => !p._Playing))
            {
                p._Playing = true;
                p._Time = 0f;
            }
        }

        public bool IsAlive(bool withChildren = true) => Systems(withChildren).Any(p => p._Playing);

        internal override void EngineUpdate()
        {
            if (!_Playing) return;
            _Time += Time.deltaTime;
            if (_Time >= _Duration) _Playing = false;
        }
    }
}
