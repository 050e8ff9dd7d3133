// Stand-in for Unity's AudioClip and AudioSource (no engine here, no sound): a source plays its clip for the clip's
// length in unscaled frame time, then stops unless it loops.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        bool _Playing, _Paused;
        float _Time;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => _Playing && !_Paused;

        public void Play()
        {
            _Playing = clip != null;
            _Paused = false;
            _Time = 0f;
        }

        public void Stop()
        {
            _Playing = _Paused = false;
            _Time = 0f;
        }

        public void Pause() => _Paused = _Playing;
        public void UnPause() => _Paused = false;

        internal override void EngineUpdate()
        {
            if (!isPlaying) return;
            _Time += Time.unscaledDeltaTime;
            float length = clip != null ? clip.length : 0f;
            if (_Time < length) return;
            if (loop && length > 0f) _Time %= length;
            else Stop();
        }
    }
}
