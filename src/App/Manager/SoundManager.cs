/*
 * Game-specific layer over the shared SoundSystem that names BGM tracks and sound effects with
 * enums and converts them to the integer ids the base class plays. Awake applies the saved SE and
 * BGM switches from SaveManager first, then the mute flag kept in PlayerPrefs. SoundMute() toggles
 * that flag and writes it back. PlaySe can first swap an effect for a random variant described in
 * _Random.
 */
using System.Linq;
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App.Manager {

    [DisallowMultipleComponent]
    public class SoundManager : UnityGame.Core.SoundSystem {

        /// <summary>
        /// Each value is cast to int and passed to the base class as the track id; None is -1.
        /// </summary>
        public enum Bgm {

            None			= -1,
              
            /// <summary>「トップメニュー」</summary> 
            Top		        = 0,
			/// <summary>「メニュー」</summary> 
            Menu		    = 1,
            /// <summary>「ゲームプレイ」</summary> 
            Game1           = 2,
            /// <summary>「画面-クリア」</summary> 
            Clear           = 3,

        }
        public enum Se {

            /// <summary>「決定」</summary> 
            Decide          = 0,
			/// <summary>「キャンセル」</summary> 
            Cancel          = 1,
            /// <summary>「VC-ステージNo」</summary> 
            VcStage         = 2,
			/// <summary>「VC-ゲームオーバー」</summary> 
            VcGameover1     = 3,
            /// <summary>「VC-リトライ」</summary> 
            VcRetry1        = 4,
            /// <summary>「VC-クリア」</summary> 
            VcClear1        = 5,
            /// <summary>「VC-ポーズ」</summary> 
            VcPause         = 6,
            /// <summary>「VC-あきらめる」</summary> 
            VcGiveup1       = 7,
            /// <summary>「ジャンプ」</summary> 
            Jump            = 8,
			/// <summary>「コイン」</summary> 
            Coin            = 9,
			/// <summary>「死亡」</summary> 
            Die             = 10,
            /// <summary>「きのこゲット」</summary> 
            GetMushroom     = 11,
            /// <summary>「星ゲット」</summary> 
            GetStar         = 12,
            /// <summary>「土管入る」</summary> 
            EnterPipe       = 13,
            /// <summary>「攻撃-弱」</summary> 
            AttackWeak      = 14,
            /// <summary>「攻撃-強」</summary> 
            AttackStrong    = 15,
            /// <summary>「スイッチ起動」</summary> 
            Switch          = 16,
            /// <summary>「ニワトリ614番（ニワトリ・ヘルス）」4:11くん頑張る</summary> 
            Chicken         = 17,
            /// <summary>「セーブ」</summary> 
            Save            = 18,
            /// <summary>「敵消滅」</summary>
            DieEnemy1       = 19,
            DieEnemy2       = 20,
            BonusExchange   = 45,
            BonusTicket     = 46,

        }



        /// <summary>
        /// PlayerPrefs key for the mute flag, stored as 1 when muted and 0 otherwise.
        /// </summary>
        private const string KeyMute = "Mute";
        public bool Mute {
            get;
            private set;
        }




        /// <summary>
        /// Describes an effect with Count variants. ConvertRandom adds a random offset to Se, so
        /// the variant that plays is a later enum value.
        /// </summary>
        private class RandomSe {
            public Se Se {
                get;
                set;
            }

            public int Count {
                get;
                set;
            }
        }

        private readonly RandomSe[] _Random = new RandomSe[0];



        /// <summary>
        /// Reads the singleton registered for SoundSystem and casts it; the cast throws if that
        /// instance is not a SoundManager.
        /// </summary>
        public static new SoundManager Instance { get { return (SoundManager) UnityGame.Core.Singleton<UnityGame.Core.SoundSystem>.Instance; } }
        
        protected override void Awake() {
            base.Awake();

            // The saved SE and BGM switches are applied before the mute state, so mute is applied
            // last.
            SetSoundSetting( SaveManager.Instance.Config.IsSe, SaveManager.Instance.Config.IsBgm );


            //Mute復帰
            var intMute = PlayerPrefs.GetInt(KeyMute, 0);
            // A missing key reads as 0, so a first launch starts unmuted.
            Mute = intMute != 0;
            SoundMute(Mute);
        }



        /// <summary>
        /// ミュート切替
        /// </summary>
        public void SoundMute() {

            //反転
            Mute = !Mute;

            //保存用に数値すり替え
            int value = Mute ? 1 : 0;
            // Persisting here lets the next Awake restore the same state; PlayerPrefs.Save writes
            // to disk immediately instead of waiting for the application to quit.
            PlayerPrefs.SetInt(KeyMute, value);

            //一応セーブ鬼
            PlayerPrefs.Save();
            
            SoundMute(Mute);
        }
        

        protected override void UpdateBgm() {
            base.UpdateBgm();
        }

        protected override void UpdateSe() {
            base.UpdateSe();
        }
        
        public void PlayBgm( Bgm id, float time=1 ) {
            base.PlayBgm( (int) id, time );
        }

        public void StopBgm( Bgm id, float time=1 ) {
            base.StopBgm( (int) id, time );
        }
        
        /// <summary>
        /// Maps id through ConvertRandom before playing and returns the base class's int result
        /// unchanged.
        /// </summary>
        public int PlaySe( Se id ) {
            id = this.ConvertRandom(id);
            return base.PlaySe( (int) id );
        }

        public void StopSe( Se id, int index ) {
            base.StopSe( (int) id, index );
        }

        public bool IsPlayingSe( Se id, int index ) {
            return base.IsPlayingSe( (int) id, index );
        }

        /// <summary>
        /// When an entry in _Random has this Se, the id is shifted by GetRandom of the first such
        /// entry's Count; otherwise it comes back as given.
        /// </summary>
        private Se ConvertRandom(Se type) {
            if (_Random.Any(x => x.Se == type)) {
                type += Utility.Utility.GetRandom(_Random.FirstOrDefault(x => x.Se == type).Count);
            }

            return type;
        }
    }

} //UnityGame.App.Manager
