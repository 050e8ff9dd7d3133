/*
 * Creates and holds the game's music and sound-effect AudioSources as a singleton that persists
 * across scenes and is reached through its play, stop and pause methods. Awake builds one list of
 * AudioSources per serialized pool, so an int id is simply an index into _Bgm or _Se. Music uses
 * two alternating slots in _BgmData: PlayBgm fades the current slot out and starts the new track
 * in the other. UpdateBgm advances both fades each frame and applies the video, voice and enable
 * settings to the final volume. Effects play on the first idle source of their pool.
 */
namespace UnityGame.Core
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// サウンド再生を取り扱うクラス
    /// Singletonにすべきではないが他にシステムを含めてサウンドを決めなれないクラスがあったため作成...
    /// </summary>
    public abstract class SoundSystem : Singleton<SoundSystem>
    {
        /// <summary>
        /// Marks "no track playing" and "no source found"; passing it as an id plays nothing.
        /// </summary>
        private const int InvalidId = -1;
        public const float FadeSec = 0.5f;

        /// <summary>フェードカーブ</summary>
        [SerializeField] AnimationCurve _BgmCurve;

        /// <summary>BGMデータプール</summary>
        [SerializeField] private SoundPool[] _PoolBgm;

        /// <summary>SEデータプール</summary>
        [SerializeField] private SoundPool[] _PoolSe;

        /// <summary>SourceっArray(複数シーンで採用)</summary>
        private List<List<AudioSource>> _Bgm = new List<List<AudioSource>>();

        /// <summary>SourceっArray(複数シーンで採用)</summary>
        private List<List<AudioSource>> _Se = new List<List<AudioSource>>();

        /// <summary>Playing bgm.</summary>
        private int _CurrentBgmIndex = 0;

        /// <summary>
        /// Two slots let an outgoing and an incoming track fade at the same time; _CurrentBgmIndex
        /// flips between 0 and 1.
        /// </summary>
        private BgmData[] _BgmData = new BgmData[2];

        /// <summary>
        /// Id of the last requested track, or InvalidId after StopBgm without an index; PlayBgm
        /// compares against it to ignore repeats.
        /// </summary>
        private int _PlayingBgmId = InvalidId;
        public int PlayingBgm => _PlayingBgmId;

        public bool IsPlayingVideo { get; set; } = false;
        public bool IsPlayingVoice { get; set; } = false;

        /// <summary>サウンド設定がされてるかどうか</summary>
        private bool _IsDisableSe = false;
        private bool _IsDisableBgm = false;
        /// <summary>
        /// Multiplier applied to every slot volume; UpdateBgm rewrites it each frame, so the value
        /// SetSoundSetting puts here lasts only until the next Update.
        /// </summary>
        private float _BgmConfigVolume = 0;
        private float _DefaultBgmVolume = 1f;

        /// <summary>
        /// Num is how many AudioSources get the clip, and so how many copies of one effect can
        /// sound at once.
        /// </summary>
        [System.Serializable]
        private class SoundPool
        {
            public AudioClip Clip;
            public int Num = 1;
        }

        private enum VolumeFade
        {
            None,
            In,
            Out,
        }

        /// <summary>
        /// FadeTimer runs from 0 up to FadeTimerMax seconds while VolFade is In or Out.
        /// </summary>
        private class BgmData
        {
            public float FadeTimer { get; set; } = 0f;
            public float FadeTimerMax{ get; set; } = 0f;
            public VolumeFade VolFade { get; set; } = VolumeFade.None;
            public float CurveTimer { get; set; } = 0f;
            public AudioSource Source{ get; set; } = null;
        }

        protected virtual void Awake()
        {
            // Only the registered Instance survives; a duplicate destroys itself before building
            // any sources.
            if (Instance != this)
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);

            // Both slots exist from the start, so PlayBgm and UpdateBgm never meet a null BgmData;
            // each Source stays null until a track plays in that slot.
            for (int i = 0; i < _BgmData.Length; i++)
            {
                _BgmData[i] = new BgmData();
            }

            // BGM用のAudioSourceを生成し、配列に格納する
            var obj = new GameObject("Bgm");
            obj.transform.SetParent(transform);

            int index = 0;
            foreach (var pool in _PoolBgm)
            {
                var sources = new List<AudioSource>();
                for (int i = 0; i < pool.Num; i++)
                {
                    // All music sources share one "Bgm" child object, and each gets its own copy
                    // of the clip via Instantiate.
                    var audio = obj.AddComponent<AudioSource>();
                    audio.clip = Instantiate(pool.Clip);
                    audio.playOnAwake = false;
                    // 3だったらLoopしない
                    if (index != 3)
                    {
                        // Pools other than index 3 loop; index 3 plays once and stops by itself,
                        // after which UpdateBgm gives it volume 0.
                        audio.loop = true;
                    }
                    else
                    {
                        audio.loop = false;
                    }
                    sources.Add(audio);
                }
                index++;
                _Bgm.Add(sources);
            }

            // SE用のAudioSourceを生成し、配列に格納する
            obj = new GameObject("Se");
            obj.transform.SetParent(transform);

            foreach (var pool in _PoolSe)
            {
                // A pool without a clip still adds a null entry so later SE types keep their
                // index; SoundMute and PlaySe have to allow for it.
                if(pool.Clip == null)
                {
                    _Se.Add(null);
                    continue;
                }
                var sources = new List<AudioSource>();
                for (int i = 0; i < pool.Num; i++)
                {
                    var audio = obj.AddComponent<AudioSource>();
                    audio.clip = Instantiate(pool.Clip);
                    audio.playOnAwake = false;
                    sources.Add(audio);
                }
                _Se.Add(sources);
            }
        }

        private void Update()
        {
            UpdateBgm();
            UpdateSe();
        }

        public void SetSoundSetting(bool enableSe, bool enableBgm)
        {
            _IsDisableSe = !enableSe;
            _IsDisableBgm = !enableBgm;

            // Only the BGM switch affects volume here; the SE switch is checked in PlaySe and
            // StopSe.
            _BgmConfigVolume = _IsDisableBgm ? 0f : 1f;
        }

        /// <summary>
        /// サウンドのミュートフラグを設定します。
        /// </summary>
        public void SoundMute(bool mute)
        {
            // Mute leaves volume and play state untouched, so unmuting resumes at whatever level
            // the fades have reached.
            _Bgm.ForEach(x =>
            {
                x.ForEach(audio => audio.mute = mute);
            });
            _Se.ForEach(x =>
            {
                // The null-conditional skips the placeholders left for SE pools without a clip.
                x?.ForEach(audio => audio.mute = mute);
            });
        }

        /// <summary>
        /// BGMを再生する
        /// NOTE: 実装でやっているが、どうしてStart時にBGMを鳴らすと鳴らない場合がある。
        /// Update以降の実行と推測。
        /// 本メソッドはPresenterの機能という性質も強く、view層で持たせる手段を確保したい。
        /// </summary>
        /// <param name="bgm">BGM</param>
        protected void PlayBgm(int bgm, float time = 1.0f)
        {
            // 無効な値なら再生しない
            if (bgm == InvalidId)
            {
                return;
            }

            // 指定したBGMと、再生中のBGMが同じなら何値せず返す
            if (_PlayingBgmId == bgm)
            {
                return;
            }

            // 再生するAudioのIndexを+1だけ進める
            // (今まで再生していたものでもう一度同じ曲が鳴らされ場合を考慮して処理を加えます)
            if (_BgmData[_CurrentBgmIndex].Source != null && _BgmData[_CurrentBgmIndex].Source.isPlaying)
            {
                // The outgoing track fades out over the same time the new one fades in, which
                // gives a crossfade; with time 0 both switch at once.
                StopBgm( _CurrentBgmIndex, time );
            }
            // Mathf.Repeat over length 2 flips the slot: 0 → 1, 1 → 0.
            _CurrentBgmIndex = (int)Mathf.Repeat(_CurrentBgmIndex + 1, _BgmData.Length);

            // 次に使用するソースに再生中のソースがあるときは止める(前回再生と被ったとき考慮)
            if (_BgmData[_CurrentBgmIndex].Source != null && _BgmData[_CurrentBgmIndex].Source.isPlaying)
            {
                // The slot being reused may still be finishing an earlier fade-out, so it is cut
                // off at once.
                _BgmData[_CurrentBgmIndex].Source.Stop();
            }
            
            _PlayingBgmId = bgm;

            BgmData currentBgm = _BgmData[_CurrentBgmIndex];
            // Only the first source of the track's pool is used for music.
            currentBgm.Source = _Bgm[bgm][0];
            currentBgm.Source.Play();
            if( time > 0 )
            {
                // Starts silent, and UpdateBgm raises it along _BgmCurve over time seconds.
                currentBgm.Source.volume = 0;
                
                currentBgm.CurveTimer = 0;
                currentBgm.VolFade = VolumeFade.In;
                currentBgm.FadeTimer = 0f;
                currentBgm.FadeTimerMax = time;
            }
            else
            {
                // Without a fade the volume is set now; UpdateBgm recomputes it from the current
                // multipliers on the next frame anyway.
                currentBgm.Source.volume = _DefaultBgmVolume * _BgmConfigVolume;
            }
        }

        /// <summary>
        /// BGMを停止する
        /// </summary>
        protected void StopBgm(int index = InvalidId, float time = 1.0f)
        {
            // A negative index means a full stop: the playing id is cleared and the current slot
            // is stopped. PlayBgm passes an explicit slot and overwrites the id itself.
            if( index < 0)
            {
                // 再生中のBGMをリセットする
                _PlayingBgmId = InvalidId;
                index = _CurrentBgmIndex;
            }
            
            BgmData currentBgm = _BgmData[index];
            if ( time > 0 )
            {
                // UpdateBgm stops the source once the fade-out completes.
                currentBgm.CurveTimer = 0f;
                currentBgm.VolFade = VolumeFade.Out;
                currentBgm.FadeTimer = 0f;
                currentBgm.FadeTimerMax = time;
            }
            else
            {
                // Source is null for a slot that has never played.
                currentBgm.Source?.Stop();
            }
        }

        /// <summary>
        /// BGMを一時停止する
        /// </summary>
        public void PauseBgm()
        {
            // BGMを鳴らしていないときは何もしない
            if (_PlayingBgmId == InvalidId)
            {
                return;
            }

            // Pauses only the current slot; a track still fading out in the other slot keeps
            // playing.
            _BgmData[_CurrentBgmIndex].Source.Pause();
        }

        /// <summary>
        /// BGMを再開する
        /// </summary>
        public void ResumeBgm()
        {
            // BGMを鳴らしていないときは何もしない
            if (_PlayingBgmId == InvalidId)
            {
                return;
            }

            _BgmData[_CurrentBgmIndex].Source.UnPause();
        }

        /// <summary>
        /// SEを再生する
        /// </summary>
        /// <param name="type">SE種別</param>
        /// <returns>再生したIndex</returns>
        public int PlaySe(int type)
        {
            // サウンドが無効な時
            if (_IsDisableSe)
            {
                return InvalidId;
            }
            if (type == InvalidId)
            {
                return InvalidId;
            }

            // An out-of-range type, or the null placeholder of a clipless pool, throws here and
            // ends with InvalidId being returned.
            try
            {
                // 再生中でないSEを探して再生する
                List<AudioSource> audioArray = _Se[type];
                // The returned value is the index of the source within the type's pool, for StopSe
                // and IsPlayingSe. With Num 3 and the first two sources busy, the third plays and
                // 2 is returned; if all three are busy nothing plays and InvalidId is returned.
                int index = 0;
                foreach (AudioSource audio in audioArray)
                {
                    if (!audio.isPlaying)
                    {
                        audio.Play();
                        return index;
                    }
                    
                    index++;
                }
            }
            catch
            {
                // 例外がでたら何もしない
            }

            return InvalidId;
        }

        /// <summary>
        /// SEを止める
        /// </summary>
        protected void StopSe(int type, int index)
        {
            // サウンドが無効な時
            if (_IsDisableSe)
            {
                return;
            }
            if (type == InvalidId)
            {
                return;
            }
            if (index < 0)
            {
                return;
            }

            try
            {
                // A bad type or index throws and is swallowed, so nothing is stopped.
                _Se[type][index].Stop();
            }
            catch
            {
                // 例外がでたら何もしない
            }
        }

        /// <summary>
        /// 同じSEが再生中かを取得する
        /// </summary>
        protected bool IsPlayingSe(int type, int index)
        {
            // The index comes from PlaySe, so InvalidId or any other negative value reads as not
            // playing.
            if (index < 0)
            {
                return false;
            }

            try
            {
                return _Se[type][index].isPlaying;
            }
            catch
            {
            }
            return false;
        }

        #region update

        protected virtual void UpdateBgm()
        {
            // Target multiplier: silent while a video plays, 10% while a voice plays and full
            // otherwise; disabled BGM forces it to 0.
            float volume = 1.0f;
            if (IsPlayingVideo)
            {
                volume = 0;
            }
            else if (IsPlayingVoice)
            {
                volume = 0.1f;
            }

            _BgmConfigVolume = _IsDisableBgm ? 0f : volume;

            foreach (BgmData bgmData in _BgmData)
            {
                // This slot has not been used yet.
                if (bgmData.Source == null)
                {
                    continue;
                }
                
                float vol = 0f;
                switch ( bgmData.VolFade )
                {
                    case VolumeFade.None:
                        // A finished non-looping track in this state drops to 0 instead of holding
                        // the default volume.
                        if( bgmData.Source.isPlaying )
                        {
                            vol = _DefaultBgmVolume;
                        }
                        break;
                    case VolumeFade.In:
                        // With FadeTimerMax 1 and 0.25 s elapsed, _BgmCurve is read at 0.25; once
                        // the timer reaches the maximum it is clamped, so the curve is read at
                        // exactly 1 and the fade ends.
                        bgmData.FadeTimer += Time.deltaTime;
                        if( bgmData.FadeTimer >= bgmData.FadeTimerMax )
                        {
                            bgmData.FadeTimer = bgmData.FadeTimerMax;
                            bgmData.VolFade = VolumeFade.None;
                        }
                        vol = _BgmCurve.Evaluate( bgmData.FadeTimer / bgmData.FadeTimerMax ) * _DefaultBgmVolume;
                        break;
                    case VolumeFade.Out:
                        bgmData.FadeTimer += Time.deltaTime;
                        if( bgmData.FadeTimer >= bgmData.FadeTimerMax )
                        {
                            bgmData.FadeTimer = bgmData.FadeTimerMax;
                            bgmData.VolFade = VolumeFade.None;
                            bgmData.Source.Stop();
                        }
                        // Same curve read backwards, from 1 down to 0; at the end the source is
                        // stopped, and later frames give volume 0 through the None case.
                        vol = _BgmCurve.Evaluate( 1f - bgmData.FadeTimer / bgmData.FadeTimerMax ) * _DefaultBgmVolume;
                        break;
                }
                
                // NOTE: テスト時再生中に意図しない状態でmuteになるため対策
                bgmData.Source.volume = vol * _BgmConfigVolume;
            }
        }

        /// <summary>
        /// Empty hook called every frame for subclasses.
        /// </summary>
        protected virtual void UpdateSe()
        {
        }

        #endregion
    }
}
