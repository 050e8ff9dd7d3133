/*
 * Runs the stage-clear screen. Start finds the canvas root, the current stage and the HUD by tag.
 * It works out the next stage and which later stages to unlock, then wires the next, roulette and
 * shop buttons. When the screen opens, it counts the show for interstitials and the review prompt,
 * moves the HUD home and retry buttons onto this screen with new handlers, saves the clear and the
 * unlocks, then signals OnStream subscribers. The next and save steps both capture the nextStageNo
 * worked out in Start, so they always agree on the target stage.
 */
using System;
using System.Collections;
using KoganeUnityLib;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Utility;
using UnityGame.Ad;
using UnityGame.App.Manager;
using UnityGame.App.Scene;
using UnityGame.Core;
using UnityGame.Core.UI;
using UnityEngine.Events;
using UnityGame.Data;
using UnityStage = UnityGame.App.Scene.Stage;
using System.Collections.Generic;

namespace UnityGame.App.Action.Presenter
{
    /// <summary>
    /// Needs objects tagged "Canvas/Root", "Stage" and "Canvas/Hud" in the scene when Start runs,
    /// since their components are read without null checks.
    /// </summary>
    public class GameClear : UIBase, IObservableDefault
    {
        //------------------------------------------------------------------------------
        [SerializeField] Button _BtnNext = null;
        [SerializeField] Button _BtnShare = null;
        [SerializeField] Button _BtnRoulette = null;
        [SerializeField] Button _BtnShop = null;
        [SerializeField] Sprite _BtnRouletteSprite = null;
        //------------------------------------------------------------------------------
        Subject<Unit> _StreamOpen;
        //------------------------------------------------------------------------------
        public static int _ShowCount { get; private set; }
        //------------------------------------------------------------------------------
        [SerializeField] List<Image> _StarCoin = null;
        [SerializeField] Sprite _StarCoinSprite = null;
        //------------------------------------------------------------------------------
        void Start()
        {
            Sprite defaultRouletteSprite = null;
            var canvasGroup = GameObject.FindWithTag("Canvas/Root").GetComponent<CanvasGroup>();
            var stage = GameObject.FindWithTag("Stage").GetComponent<UnityStage>();
            var hub = GameObject.FindWithTag("Canvas/Hud").GetComponent<Hub>();
            // 次ステージ
            var stageNo = stage.StageNo;
            var levelNo = stage.LevelNo;
            var levelType = stage.LevelType;
            DataStage data = DataManager.Instance._DataStage;
            // The highest LevelNo that data.Order holds for the current level, used to decide
            // whether the next stage stays in this level or moves to the next one.
            var maxLevelNo = data.Order.FindLast(x => x.Level.Equals(levelType)).LevelNo;
            List<int> releaseNo = new List<int>();
            if (levelType != UnityStage.Level.DEBUG)
            {
                // Queues the StageNo of each same-level stage whose LevelNo is 1 to
                // ClearReleaseStageCount past this one. For example, levelNo 3 with a count of 2
                // looks up LevelNo 4 and 5 and skips any that don't exist. A DEBUG level unlocks
                // nothing.
                for (int i = 1; i <= Define.ClearReleaseStageCount; i++)
                {
                    if (data.Order.FindAll(x => x.Level.Equals(levelType)).Exists(x => x.LevelNo.Equals(levelNo + i)))
                    {
                        releaseNo.Add(data.Order.FindAll(x => x.Level.Equals(levelType)).Find(x => x.LevelNo.Equals(levelNo + i)).StageNo);
                    }
                }
            }
            var nextStageNo = 0;
            var nextLevel = levelType;
            var nextLevelNo = levelNo + 1;
            // Not yet at the level's last number, so the next stage is LevelNo + 1 in the same
            // level.
            if (levelNo < maxLevelNo)
            {
                nextStageNo = data.Order.FindAll(x => x.Level.Equals(levelType)).Find(x => x.LevelNo.Equals(nextLevelNo)).StageNo;
            }
            else
            {
                if (levelType != UnityStage.Level.DEBUG)
                {
                    var nextLevelAbs = (int)levelType;
                    // Steps the level index forward and wraps to 1 after MaxLevelNum. For example,
                    // with MaxLevelNum 3, level 3 goes to 1 and level 2 goes to 3. A DEBUG level
                    // stays on DEBUG and only restarts at LevelNo 1.
                    nextLevelAbs = nextLevelAbs >= UnityStage.MaxLevelNum ? 1 : nextLevelAbs + 1;
                    nextLevel = (UnityStage.Level)nextLevelAbs;
                }
                nextLevelNo = 1;
                nextStageNo = data.Order.FindAll(x => x.Level.Equals(nextLevel)).Find(x => x.LevelNo.Equals(nextLevelNo)).StageNo;
                // Only reached on a level's last number. Next is disabled there when the cleared
                // level is LastLevel, although nextStageNo still points at the wrapped stage for
                // saving.
                _BtnNext.interactable = !levelType.Equals(UnityStage.LastLevel);
            }
            // Clicks are ignored while nextStageNo is 0. Take(1) allows a single scene change, and
            // disabling the root canvas group blocks other input during the transition.
            _BtnNext?.OnClickAsObservable().Where(_ => nextStageNo > 0).Take(1).Subscribe(_ =>
            {
                Analytics.Adbrix.FirstTimeExperience(Analytics.Adbrix.Type.Select, nextLevel, nextLevelNo);
                Analytics.Adbrix.Retention(Analytics.Adbrix.Type.Select, nextLevel, nextLevelNo);
                SceneManager.Instance.Change("Stage" + nextStageNo);
                canvasGroup.interactable = false;
            });
            // ルーレット
            if (!SaveManager.Instance.Config.IsRoulette)
            {
                // Before the roulette is first used, the button shows _BtnRouletteSprite. The
                // original sprite is kept so it can be restored after that first use.
                defaultRouletteSprite = _BtnRoulette.image.sprite;
                _BtnRoulette.image.sprite = _BtnRouletteSprite;
            }
            _BtnRoulette.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(.1f)).Subscribe(_ =>
            {
                System.Action act = () =>
                {
                    // The button stays disabled while the roulette is up. After it closes, a new
                    // subscription tied to this object's lifetime makes the button follow the
                    // video-ad availability stream.
                    _BtnRoulette.interactable = false;
                    AdRectangle.Hide();
                    Roulette.Show(() =>
                    {
                        AdVideo.OnStream().Subscribe(x => _BtnRoulette.interactable = x).AddTo(this);
                        AdRectangle.Show();
                    });
                };
                // The first spin is free: it runs straight away, restores the sprite, and saves
                // IsRoulette. Every later spin runs only from the AdVideo.Show callback.
                if (!SaveManager.Instance.Config.IsRoulette)
                {
                    act();
                    if (defaultRouletteSprite != null) { _BtnRoulette.image.sprite = defaultRouletteSprite; }
                    SaveManager.Instance.Config.IsRoulette = true;
                    SaveManager.Instance.Save();
                }
                else
                {
                    AdVideo.Show(() => act());
                }
            });
            // ショップ
            _BtnShop.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(.1f)).Subscribe(_ =>
            {
                // Opens the shop scene, passing false as Change's second argument, which the
                // shop's other navigation calls here don't pass.
                SceneManager.Instance.Change(nameof(Scene.Shop), false);
            });
            // ボタンが押されたら画面を遷移する(onOpen時に必要な情報を取得する)
            OnOpen().Subscribe(_ =>
            {
                // インタースティシャル
                if (Define.DisableAdInterstitial(levelNo))
                {
                    // Only counts the show when Define.DisableAdInterstitial(levelNo) returns
                    // true. The review check below reads the same counter.
                    _ShowCount++;
                    // The counter is static, so it carries across stage-clear screens. For
                    // example, with InterstitialGameClearCount 3, counted shows 3, 6 and 9 play an
                    // interstitial, but only if one is already loaded.
                    if (_ShowCount % Define.Ad.InterstitialGameClearCount == 0 && UnityGame.Ad.IS.AdInterstitial._IsLoad)
                    {
                        AdInterstitial.Show();
                    }
                }
                // ゲットスターコイン
                stage.SaveGetStarCoin();
                AdVideo.OnStream().Subscribe(x => _BtnRoulette.interactable = x).AddTo(this);
                // ホーム & リトライボタン
                hub._BtnHome.SetParent(this.gameObject);
                hub._BtnRetry.SetParent(this.gameObject);
                hub._BtnHome.transform.SetAsLastSibling();
                hub._BtnRetry.transform.SetAsLastSibling();
                // Disposes the buttons' existing scene-change and reload subscriptions, so the
                // handlers below are the only ones that act on a click.
                if (hub._BtnHome.HasComponent<Scene.Changer>()) { hub._BtnHome.GetComponent<Scene.Changer>()._Disposable.Dispose(); }
                if (hub._BtnRetry.HasComponent<SceneReload>()) { hub._BtnRetry.GetComponent<SceneReload>()._Disposable.Dispose(); }
                // Take(1) means a single press is handled, and the root canvas group is then made
                // non-interactive.
                hub._BtnHome.OnClickAsObservable().Take(1).ThrottleFirst(System.TimeSpan.FromSeconds(.1f)).Subscribe(x =>
                {
                    SoundManager.Instance?.PlaySe(SoundManager.Se.Decide);
                    SceneManager.Instance.Change("Top");
                    canvasGroup.interactable = false;
                });
                hub._BtnRetry.OnClickAsObservable().Take(1).ThrottleFirst(System.TimeSpan.FromSeconds(.1f)).Subscribe(x =>
                {
                    Analytics.Adbrix.Retention(Analytics.Adbrix.Type.Retry, stage.LevelType, stage.LevelNo);
                    SoundManager.Instance?.PlaySe(SoundManager.Se.Decide);
                    // The time scale is reset to 1 before reloading in case the game was left
                    // paused, and the reload waits one frame in WaitLoadScene.
                    Time.timeScale = 1.0f;
                    StartCoroutine(WaitLoadScene());
                    canvasGroup.interactable = false;
                });
                // レビュー
                if (_ShowCount >= Define.ReviewClearCount && !SaveManager.Instance.Config.IsReview)
                {
                    // Prompts once, the first time the counted shows reach ReviewClearCount. The
                    // IsReview flag is persisted by the Save call below.
                    UIManager.Instance?.ShowReview(this);
                    SaveManager.Instance.Config.IsReview = true;
                }
                // セーブ
                SaveManager.Instance.Game.StartPlayStageNo = nextStageNo;
                var save = SaveManager.Instance.Game.Stage;
                // Reads IsClear before it is set, so the progression event is sent only on the
                // stage's first clear.
                if (!save[stageNo].IsClear)
                    Analytics.GameAnalytics.NewProgressionEvent(Analytics.GameAnalytics.Status.Complete, stage.LevelType.ToString(), stage.LevelNo.ZeroFill(4), "Level_Progress");
                save[stageNo].IsClear = true;
                // Resets the checkpoint so replaying the cleared stage starts from its beginning.
                save[stageNo].CheckPointNo = 0;
                releaseNo.ForEach(x => save[x].IsRelease = true);
                SaveManager.Instance.Save();
                // Fires only after the save. _StreamOpen is null until something calls OnStream,
                // so opens before that notify nobody.
                _StreamOpen?.OnNext(Unit.Default);

                Analytics.Adbrix.FirstTimeExperience(Analytics.Adbrix.Type.Clear, levelType, levelNo);
                Analytics.Adbrix.Retention(Analytics.Adbrix.Type.Clear, levelType, levelNo);
                AdRectangle.Show();
            });
            // シェア
            _BtnShare?.gameObject.SetActive(false);
        }
        //------------------------------------------------------------------------------
        IEnumerator WaitLoadScene()
        {
            // Waits one frame before reloading the scene.
            yield return null;
            SceneManager.Instance?.Reload();
        }
        //------------------------------------------------------------------------------
        IObservable<Unit> IObservableDefault.OnStream() => _StreamOpen ?? (_StreamOpen = new Subject<Unit>());
    }
}
