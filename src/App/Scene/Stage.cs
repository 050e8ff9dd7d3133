/*
 * Scene controller for one stage. Init reads the stage number from the scene name, looks up its
 * difficulty in DataManager's stage order, records the first entry, raises the frame rate and
 * binds the coin counter. Start then fires the start actions, replays the saved checkpoint's
 * actions and active states, and tints the background by difficulty. Collected star coins stay in
 * GetStarCoin until SaveGetStarCoin copies them into the save data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using KoganeUnityLib;
using UnityGame.Ad;
using UnityGame.App.Action;
using UnityGame.App.Manager;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace UnityGame.App.Scene {

    public class Stage : Base {
    
        private const string Prefix = "Stage";


        
        // ReSharper disable once InconsistentNaming
        [SerializeField]
        private Image _Bg = null;


        // ReSharper disable once InconsistentNaming
        [SerializeField]
        private Text _TextCoin = null;


        /// <summary>
        /// Maps a difficulty to the background color chosen in Start.
        /// </summary>
        [Serializable]
        public class LevelColor {
            public UnityGame.App.Scene.Stage.Level _Level;
            public Color _Color;
        }


        [SerializeField]
        private List<LevelColor> _LevelColor;


        public bool IsDisableControl { get; set; }

        /// <summary>
        /// Reset to false in every LateUpdate, so it only reports a HUD tap made within the current
        /// frame.
        /// </summary>
        public bool IsTapHud { get; set; }

        /// <summary>
        /// 難易度
        /// </summary>
        public enum Level {
            DEBUG       = -1,
            EASY        = 1,
            NORMAL      = 2,
            HARD        = 3,
            NIGHTMARE   = 4,
        }

        /// <summary>
        /// ステージ数
        /// tail only
        /// </summary>
        public const int MaxStage = 500;

        /// <summary>
        /// Largest numeric value in Level: with -1, 1, 2, 3 and 4 this is 4, so LastLevel is
        /// NIGHTMARE.
        /// </summary>
        public static int MaxLevelNum {
            get { return Enum.GetValues(typeof(Level)).Cast<int>().Max(); }
        }

        public static Level LastLevel {
            get { return (Level)MaxLevelNum; }
        }

        /// <summary>
        /// 難易度でステージを切り替える仕様だったため、ADB-RIXの設定を変えないようにする処置
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static int AdbrixLevelNum(Level level) {
            // Returns a fixed Adbrix number for each difficulty, for example 7 for HARD; DEBUG and
            // any other value give 0.
            switch (level) {
                case Level.NIGHTMARE:
                    return 8;

                case Level.HARD:
                    return 7;

                case Level.NORMAL:
                    return 5;

                case Level.EASY:
                    return 3;

                default:
                    return 0;
            }
        }
        

        /// <summary>
        /// ステージ番号
        /// 1～
        /// </summary>
        public int StageNo { get; set; } = 1;

        /// <summary>
        /// 現在のゲーム内ステージ難易度
        /// </summary>
        public Level LevelType { get; private set; }

        /// <summary>
        /// 現在のゲーム内ステージ難易度の中での番号
        /// ※未使用
        /// </summary>
        public int LevelNo { get; private set; }

        [SerializeField]
        private GameObject _StarBar = null;
        /// <summary>
        /// 取った「アイテム:レアドロップ」の枚数
        /// </summary>
        public List<UnityEngine.UI.Image> StarCoin;

        /// <summary>
        /// コインの星
        /// </summary>
        public List<int> GetStarCoin { get; set; } = new List<int>();

        
        [SerializeField, HideInInspector] private List<CheckPoint> _CheckPointList;
        
        [Serializable]
        public class Active {
            public List<GameObject> _TargetList;
            public bool _Value;
        }

        [Serializable]
        public class CheckPoint {
            public int _No;
            public List<Active> _ActiveList;
            public List<GameObject> _Action;
        }

        [SerializeField]
        private List<GameObject> _StartAct;



        protected override void Init() {
            var game = SaveManager.Instance.Game;

            //ステージ番号取得
            var sceneName = gameObject.scene.name;
            if (sceneName.StartsWith(Prefix)) {
                // A scene named Stage12 yields StageNo 12; a name without the prefix keeps the
                // current value, which is 1 by default.
                StageNo = Convert.ToInt32(sceneName.Substring(Prefix.Length));
            }

            //相対データ取得
            var data = DataManager.Instance._DataStage;
            // The difficulty and the in-level number come from the order entry whose StageNo
            // matches.
            var index = data.Order.FindIndex(x => x.StageNo.Equals(this.StageNo));
            var levelType = data.Order[index].Level;
            var levelNo = data.Order[index].LevelNo;

            LevelType = levelType;
            LevelNo = levelNo;

            game.StartPlayStageNo = StageNo;

            // The progression Start event is sent only on the first entry; IsEnter is saved at
            // once so later loads skip it.
            if (!game.Stage[StageNo].IsEnter) {
                Analytics.GameAnalytics.NewProgressionEvent(Analytics.GameAnalytics.Status.Start, LevelType.ToString(),
                    levelNo.ZeroFill(4), "Level_Progress");
                game.Stage[StageNo].IsEnter = true;
                SaveManager.Instance.Save();
            }

            //タップ判定処理
            this.LateUpdateAsObservable().Subscribe(_ => {
                IsTapHud = false;
            });



            // The stage runs at 60 fps only while it exists; destroying it drops the rate to 30.
            Application.targetFrameRate = 60;
            this.OnDestroyAsObservable().Subscribe(_ => {
                Application.targetFrameRate = 30;
            });


            //広告非表示
            AdRectangle.Hide();


            //コインカウント表示を監視
            SaveManager.Instance.Game
                .ObserveEveryValueChanged(x => x.Coin)
                .RepeatUntilDestroy(this)
                .Subscribe(_ => {
                    // The counter text is rewritten whenever the saved coin total changes, until
                    // this object is destroyed.
                    _TextCoin.text = $"{SaveManager.Instance.Game.Coin}";
                });

        }

        void Start() {
            // The saved checkpoint number selects which _CheckPointList entries are replayed
            // below.
            var checkPointNo = SaveManager.Instance.Game.Stage[StageNo].CheckPointNo;


            //起動時アクション実行
            if (_StartAct != null) {
                // Start actions run first, and checkpoint entries run after them.
                _StartAct.ForEach(x => {
                    if (!ReferenceEquals(x, null)) {
                        x.SendEvent();
                    }
                });
            }

            if (_CheckPointList != null) {
                // Every entry whose _No equals the saved number fires its actions, then sets each
                // target's active state to _Value. If several entries share that _No, all of them
                // apply.
                _CheckPointList.ForEach(x => {
                    if (checkPointNo == x._No) {
                        //アクション実行
                        x._Action.ForEach(action => {
                            if (!ReferenceEquals(action, null)) {
                                action.SendEvent();
                            }
                        });

                        //アクティブ処理
                        x._ActiveList.ForEach(active => {
                            active._TargetList.ForEach(act => {
                                if (act != null) {
                                    act.SetActive(active._Value);
                                }
                            });
                        });
                    }
                });
            }


            // Find returns null when no LevelColor matches LevelType, so each difficulty used by a
            // stage needs an entry in _LevelColor.
            _Bg.color = _LevelColor.Find(x => x._Level.Equals(LevelType))._Color;
        }


        /// <summary>
        /// Appends each collected value to the saved stage's StarCoin list without clearing
        /// GetStarCoin, so a second call adds the same values again; it does not call Save.
        /// </summary>
        public void SaveGetStarCoin() {

            if (GetStarCoin.Count > 0) {
                GetStarCoin.ForEach(x => {
                    SaveManager.Instance.Game.Stage[StageNo].StarCoin.Add(x);
                });
            }
        }
    }
}
