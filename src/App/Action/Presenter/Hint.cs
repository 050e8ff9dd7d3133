/*
 * Shows a hint panel that pages through the hint images loaded for the current stage, and lets the
 * player unlock each page by spending coins or by watching a rewarded video. Start builds all
 * state as locals that its closures share: the 1-based current page, the page count, per-page
 * unlock flags and whether a video is ready. Every change, whether a page button, an unlock or a
 * change in video availability, calls OnNext on one Subject, and its single subscriber redraws the
 * label, the arrow buttons, the image and the unlock button. Opening the panel can pause time and
 * can show an interstitial ad, and closing it resumes time.
 */
using System.Collections;
using System.Collections.Generic;
using KoganeUnityLib;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Ad;
using UnityGame.App.Manager;
using UnityGame.App.Scene;
using UnityGame.Core.UI;
using UnityGame.Utility;

namespace UnityGame.App.Action.Presenter
{
    /// <summary>ヒント画面</summary>
    public class Hint : UIBase
    {
        public const int MaxPage = 3;   //ヒントの最大ページ

        /// <summary>表示タイプ</summary>
        public enum Type
        {
            /// <summary>
            /// Opened during play: opening pauses time and shows the resume button.
            /// </summary>
            Pause,
            /// <summary>
            /// Opened after a failure: the retry button is shown instead of the resume button.
            /// </summary>
            GameOver,
        }
        /// <summary>表示タイプ</summary>
        public static Type _Type { get; set; } = Type.Pause;

        [SerializeField]
        private Text _TextPage;
        [SerializeField]
        private Button _BtnNext; 
        [SerializeField]
        private Button _BtnPrev;
        [SerializeField]
        private Button _BtnRelease;
        [SerializeField]
        private Button _BtnResume;
        [SerializeField]
        private Button _BtnRetry;
        [SerializeField]
        private Sprite[] _ReleaseImage;
        [SerializeField]
        private Text _TextReleaseCoin;
        [SerializeField]
        private Image _ImageHint;
        [SerializeField]
        private Animator _Anim;

        private const string Prefix = "retry_10";

        /// <summary>コイン</summary>
        private int Coin
        {
            // Reads and writes save data directly, and the setter does not persist it, so callers
            // must call SaveManager.Save afterwards, as the coin unlock path does.
            get { return SaveManager.Instance.Game.Coin; }
            set { SaveManager.Instance.Game.Coin = value; }
        }

        private void Start()
        {
            // Shows the coin cost of unlocking one page.
            _TextReleaseCoin.text = string.Format("-{0}", Define.HintSetCoin);
            // Page numbers are 1-based. The count stays 1 when the stage has no hint resource.
            int page = 1;
            int pageMax = 1;

            //ページ数取得
            var stage = GameObject.FindWithTag("Stage").GetComponent<Stage>();
            var stageNo = stage.StageNo;
            // When no Resources asset "Hint/Stage{n}" exists, the null-conditional leaves prefab
            // null, so pageMax stays 1 and the unlock button stays hidden.
            var prefab = Resources.Load<GameObject>(string.Format("Hint/Stage{0}", stageNo))?.GetComponent<HintPrefab>();
            if (prefab != null)
            {
                // One page per sprite in the prefab's list.
                pageMax = prefab.Sprite.Count;
            }

            // Indexed by page - 1 and held only in this local array, so unlocks are not written to
            // save data.
            var isUnlocks = new bool[pageMax];  //解放済みフラグ
            // The image's starting sprite is captured here and reused as the placeholder for every
            // locked page.
            var lockSprite = _ImageHint.sprite; //ロック画像
            // Set from the AdVideo stream, and decides whether the unlock button works when coins
            // are short.
            var isLoadedVideo = false;  //ロード済みフラグ
            // Used only as a redraw trigger: each OnNext reruns the whole refresh below.
            var streamPage = new Subject<Unit>();

            var canvasGroup = GameObject.FindWithTag("Canvas/Root").GetComponent<CanvasGroup>(); //カンバスグループ

            //ページ更新ストリーム
            streamPage.Subscribe(_ =>
            {
                // For example, page 2 of 3 gives "2/3".
                _TextPage.text = string.Format("{0}/{1}", page, pageMax);
                // With a single page both arrows are hidden. Otherwise the first page hides Prev
                // and the last page hides Next.
                if (pageMax <= 1)
                {
                    _BtnPrev.gameObject.SetActive(false);
                    _BtnNext.gameObject.SetActive(false);
                }
                else if(page <= 1)
                {
                    _BtnPrev.gameObject.SetActive(false);
                    _BtnNext.gameObject.SetActive(true);
                }
                else if(page >= pageMax)
                {
                    _BtnPrev.gameObject.SetActive(true);
                    _BtnNext.gameObject.SetActive(false);
                }
                else
                {
                    _BtnPrev.gameObject.SetActive(true);
                    _BtnNext.gameObject.SetActive(true);
                }

                // The real sprite is shown only for an unlocked page of a prefab that has sprites,
                // and the clamp keeps the index inside the sprite list. The page number is cast
                // directly to the analytics event type.
                if(page - 1 < isUnlocks.Length && isUnlocks[page - 1] && prefab && prefab.Sprite.Count > 0) //解放済み
                {
                    _ImageHint.sprite = prefab.Sprite[Mathf.Clamp(page - 1, 0, prefab.Sprite.Count - 1)];
                    Analytics.Adbrix.Retention((Analytics.Adbrix.Type)page,
                                                stage.LevelType,
                                                stage.LevelNo
                                                );
                }
                else //解放していない
                {
                    // Locked pages fall back to the sprite captured at startup.
                    _ImageHint.sprite = lockSprite;
                }
                
                //ロック状態と解放可能状態を共用しないため
                if(!isUnlocks[page - 1])
                {
                    // The first release image is used when coins cover the cost and the second
                    // otherwise, when the video route applies. The cost text appears only in the
                    // coin case.
                    _BtnRelease.image.sprite = Coin >= Define.HintSetCoin ? _ReleaseImage[0] : _ReleaseImage[1];
                    _TextReleaseCoin.gameObject.SetActive(Coin >= Define.HintSetCoin);
                    _Anim.enabled = true;
                }
                // The button shows only for a locked page, and only when the stage has a hint
                // prefab.
                _BtnRelease.gameObject.SetActive(!isUnlocks[page - 1] && prefab != null);
                // With enough coins the button works on any locked page. Otherwise it also needs a
                // loaded video: for example, coins below the cost and no video loaded leaves it
                // disabled.
                _BtnRelease.interactable = Coin >= Define.HintSetCoin ? !isUnlocks[page - 1] : isLoadedVideo && !isUnlocks[page - 1]; //解放可能

            });
            // Draws the first page before any input arrives.
            streamPage.OnNext(Unit.Default); //ページ更新

            //開く
            OnOpen().Subscribe(_ =>
            {
                if (_Type == Type.Pause)
                {
                    // Only Pause mode stops time here. GameOver mode leaves the time scale as it
                    // is.
                    TimeScaler.Pause();
                }

                _BtnResume.gameObject.SetActive(_Type == Type.Pause);
                _BtnRetry.gameObject.SetActive(_Type == Type.GameOver);

                //    4回に1回インタースティシャル広告表示
                if(GameOver._ShowCount % Define.Ad.InterstitialGameOverCount == 0 && Ad.IS.AdInterstitial._IsLoad)
                {
                    // Shown when the GameOver show count is a multiple of the configured interval
                    // and an interstitial is loaded. With an interval of 4 it shows at counts 0, 4
                    // and 8.
                    AdInterstitial.Show(null);
                }
                
            });

            //閉じる
            OnClose().Subscribe(_ =>
            {
                // Closing resumes time in both modes, including GameOver.
                TimeScaler.Resume();
                PlaySeCancel();
            });

            //再開ボタンクリック
            _BtnResume?.OnClickAsObservable()
                .ThrottleFirst(System.TimeSpan.FromSeconds(0.1)) //BtnでChangeSceneしているが、TimeScaleの都合上連続で反応させないため
                .Subscribe(_ => Close()); //閉じる

            //やり直し
            _BtnRetry?.OnClickAsObservable()
                .ThrottleFirst(System.TimeSpan.FromSeconds(0.1)) //BtnでChangeSceneしているが、TimeScaleの都合上連続で反応させないため
                .Subscribe(_ =>
                {
                    Analytics.Adbrix.Retention(Analytics.Adbrix.Type.Retry, stage.LevelType, stage.LevelNo);
                    // The level number is zero-filled to four digits for the progression event.
                    Analytics.GameAnalytics.NewProgressionEvent(Analytics.GameAnalytics.Status.Fail, stage.LevelType.ToString(), stage.LevelNo.ZeroFill(4), "Level_Progress");
                    
                    //scene復旧
                    SoundManager.Instance?.PlaySe(SoundManager.Se.Decide);
                    // The time scale is restored directly because this path reloads the scene
                    // without going through Close.
                    Time.timeScale = 1;
                    StartCoroutine(WaitLoadScene()); //stageNoの順にstockのsceneを参照しているため1フレーム遅らせる
                    // Blocks input on the root canvas during the frame before the reload.
                    canvasGroup.interactable = false;
                });

            //解放ボタン
            _BtnRelease?.OnClickAsObservable().Subscribe(_ =>
            {
                // Shared unlock step for both the coin and video routes. It marks the page that is
                // current when it runs and then redraws.
                System.Action act = () =>
                {
                    _BtnRelease.interactable = false;
                    isUnlocks[page - 1] = true;
                    _Anim.enabled = false;
                    // Stopping the animator can leave the button mid-scale, so the scale is reset
                    // to normal.
                    _Anim.transform.localScale = Vector3.one;
                    streamPage.OnNext(Unit.Default); //解放
                };

                //解放
                if (Coin >= Define.HintSetCoin)
                {
                    // Coin route: unlock at once, deduct the cost and persist it.
                    act();
                    Coin -= Define.HintSetCoin;
                    SaveManager.Instance.Save();
                }
                else
                {
                    // Video route: the unlock happens only in the reward callback.
                    AdVideo.Show(() =>
                    {
                        act();
                    }, false, null);
                }
            });

            // Each change in video availability updates the flag and redraws, so the unlock
            // button's state follows it. AddTo ends the subscription with this component.
            AdVideo.OnStream()?.Subscribe(x => { isLoadedVideo = x; streamPage.OnNext(Unit.Default); }).AddTo(this);
            
            //次
            _BtnNext?.OnClickAsObservable().Subscribe(_ =>
            {
                // Clamped so the page stays within 1..pageMax.
                page = Mathf.Min(page + 1, pageMax);
                streamPage.OnNext(Unit.Default); //ページ更新
                PlaySeDecide();
            });

            //前
            _BtnPrev?.OnClickAsObservable().Subscribe(_ =>
            {
                page = Mathf.Max(page - 1, 1);
                streamPage.OnNext(Unit.Default); //ページ更新
                PlaySeDecide();
            });

            // Unscaled time lets the unlock button animate while the panel has time paused.
            _Anim.updateMode = AnimatorUpdateMode.UnscaledTime;
        }

        /// <summary>1F待ってロード</summary>
        private IEnumerator WaitLoadScene()
        {
            // Waits one frame before calling Reload.
            yield return null;
            SceneManager.Instance?.Reload(); //1フレーム待ったリロード
        }

        public void OnRetry()
        {
        }
    }
}
