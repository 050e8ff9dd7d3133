/*
 * Runs a coin roulette scene. Show stores an optional callback and switches to this scene. Start
 * copies the coin amounts from DataRoulette into a static list, places a "+N" label for each
 * segment around the wheel, records each segment's start angle and turns the wheel to a random
 * segment. A spin speeds up the wheel's Rigidbody2D, keeps it at that speed, slows it to a stop,
 * maps the final angle to a segment, then adds and saves the coins. The first spin is free and
 * later spins need a rewarded video. Cancel runs the stored callback and returns to the previous
 * scene.
 */
using System.Collections.Generic;
using KoganeUnityLib;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using DG.Tweening;
using UnityGame.App.Manager;
using UnityGame.Core;
using UnityGame.Ad;
using UnityGame.Data;
using UniRx;
using System.Linq;

namespace UnityGame.App.Scene
{
    public class Roulette : Base
    {
        /// <summary>
        /// Static, so the callback survives the scene change until the new instance runs it on
        /// cancel.
        /// </summary>
        public static void Show(System.Action act = null)
        {
            _Action = act;
            SceneManager.Instance?.Change(nameof(Roulette), false);
            SoundManager.Instance?.PlaySe(SoundManager.Se.Decide);
            AdRectangle.Hide();
        }
        
        [SerializeField]
        private DataRoulette _Data;                     //データ
        private const float MinAngle = 0;                 //最小角度
        private const float MaxAngle = 360;               //最大角度
        /// <summary>
        /// Number of wheel segments.
        /// </summary>
        private              int    MaxData  => _Data.Order.Count; //最大データ数
        private              int    Coin
        {
            get { return SaveManager.Instance.Game.Coin; }
            set { SaveManager.Instance.Game.Coin = value; }
        }                   //コイン
        /// <summary>
        /// Start angle of each segment in degrees, filled in Start and used to map the final
        /// rotation to a segment.
        /// </summary>
        private              List<float> RangeAngle = new List<float>(); //角度範囲
        /// <summary>
        /// Static, so it is filled only on the first load and kept across later scene loads. It
        /// follows the order of _Data.Order.
        /// </summary>
        private static       List<int>   GetCoin    = new List<int>();   //コインリスト
        [SerializeField]
        private Text         _TextCoinPrefab;                            //コインテキストプレハブ
        [SerializeField]
        private Text         _TextCoin;                                  //所持コインテキスト
        [SerializeField]
        private Rigidbody2D _Circle;                                     //円
        [SerializeField]
        private Button       _BtnSpin;                                   //スピンボタン
        [SerializeField]
        private Button       _BtnCancel;                                 //キャンセルボタン
        [SerializeField]
        private Sprite       _SpinAgainImage;                            //スピンアゲイン用画像

        /// <summary>
        /// Distance from the wheel centre at which each coin label is placed.
        /// </summary>
        private const float OffsetX = 250;                                 //幅

        private static System.Action _Action = null;

        private void Start()
        {
            _TextCoin.text = string.Format("{0}",Coin);
            // False until the first spin, and from then on spins go through a rewarded video.
            bool adVideo = false;
            var anim = _BtnSpin.GetComponent<Animator>();
            var canvas = transform.Find("Canvas").GetComponent<Canvas>();

            //ボタン初期化
            _BtnCancel.SetLocalScale(0,0);

            //コインリスト
            if(GetCoin.IsNullOrEmpty())
            {
                // Runs only while the static list is still empty.
                _Data.Order.ForEach(x =>
                {
                    GetCoin.Add(x.Coin);
                });
            }

            //コイン計算
            var rotate = MaxAngle / MaxData;
            // Worked example with 8 entries: rotate is 45. For i=0, angle = 360 - 22.5 + 90 =
            // 427.5, the label is placed 250 units out in that direction, and RangeAngle collects
            // 0, 45 and so on up to 315.
            for (int i = 0; i < GetCoin.Count; i++)
            {
                var angle = MaxAngle - (rotate / 2 + rotate * i) + 90;
                RangeAngle.Add(rotate * i);
                var create = Instantiate(_TextCoinPrefab, _Circle.transform);
                // Subtracting 90 turns the label so its top points outward along its radius.
                create.rectTransform.SetEulerAngleZ(angle - 90);
                // Converts polar coordinates to the label's position.
                var x = OffsetX * Mathf.Cos(angle * Mathf.Deg2Rad);
                var y = OffsetX * Mathf.Sin(angle * Mathf.Deg2Rad);
                create.rectTransform.anchoredPosition = new Vector2(x, y);
                create.text = string.Format("+{0}",GetCoin[i]);
            }

            //ランダムで初期地点指定
            var rand = Random.Range(0, RangeAngle.Count);
            // The wheel starts at the start angle of a random segment.
            _Circle.transform.SetEulerAngleZ(RangeAngle[rand]);

            //スピンボタンクリック
            System.Action spinAct = () =>
            {
                Analytics.Adbrix.Retention("roulette");
                anim.enabled = false;
                _BtnSpin.interactable = false;

                // Kills any running scale tweens before new ones start on the same transforms.
                _BtnSpin.transform.DOKill();
                _BtnCancel.transform.DOKill();

                // Shrinks the spin button away, then swaps in the spin-again sprite while it is
                // hidden.
                var spin  = _BtnSpin .transform.DOScale(0, 0.25f).SetEase(Ease.InBack).OnComplete(() => { _BtnSpin.image.sprite = _SpinAgainImage; });
                _BtnCancel.SetLocalScale(0,0);
                _BtnCancel.interactable = false;

                //クルクル
                var speed = Random.Range(-1200f, -700f);
                // Ramps angular velocity over 1 s to a random -700 to -1200 degrees per second,
                // where negative means clockwise. It then holds that speed for 1.5 s and eases
                // down to 0 over 3 s.
                DOTween.To(() => _Circle.angularVelocity, (current) => _Circle.angularVelocity = current, speed, 1.0f).SetEase(Ease.InCubic).OnComplete(() =>
                {
                    float time = 3.0F;
                    DOVirtual.DelayedCall(1.5f, () =>
                    {
                        DOTween.To(() => _Circle.angularVelocity, (current) => _Circle.angularVelocity = current, 0, time).SetEase(Ease.OutCubic).OnComplete(() =>
                        {
                            //座標
                            var angle = _Circle.transform.eulerAngles.z;
                            // Brings the angle into 0..360. For example, 370 becomes 10 and -30
                            // becomes 330.
                            angle = angle >= MaxAngle ? angle - (MaxAngle * Mathf.FloorToInt(angle / MaxAngle)) : angle < 0 ? angle + (MaxAngle * (Mathf.FloorToInt(Mathf.Abs(angle) / MaxAngle) + 1)) : angle;
                            // Picks the last segment whose start is below the angle. With 8
                            // segments, 100 gives index 2, the segment starting at 90.
                            var coin_index = RangeAngle.FindLastIndex(x => x < angle);

                            //スコアに反映
                            var coin = Coin;
                            Coin = Coin + GetCoin[coin_index];
                            int newCoin = Coin;
                            // The coins are saved before the count-up animation begins.
                            SaveManager.Instance.Save();

                            var tween = DOTween.To(() => coin, (n) => coin = n, newCoin, 1.0f).SetEase(Ease.OutCubic).OnUpdate(() =>
                            {
                                this._TextCoin.text = string.Format("{0}",coin);
                            });

                            tween.OnComplete(()=>
                            {
                                //戻す
                                _BtnSpin.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack).OnComplete(() =>
                                {
                                    //アニメ
                                    anim.enabled = true;
                                    // After a spin, the spin button's interactable state follows
                                    // video availability.
                                    AdVideo.OnStream()?.Subscribe(x => _BtnSpin.interactable = x).AddTo(this);
                                });
                                // The cancel button comes back one second after the count-up ends.
                                _BtnCancel.transform.DOScale(1f, 0.25f).SetDelay(1).SetEase(Ease.OutBack).OnComplete(() =>
                                {
                                    //キャンセルボタン可能
                                    _BtnCancel.interactable = true;
                                });
                            });

                            //コイン表示
                            var textMove = Instantiate(_TextCoinPrefab, canvas.transform);
                            textMove.color = Color.white;
                            textMove.fontSize = 110;
                            // The floating "+N" starts at y 550, rises 120 units while fading out
                            // over 1 s, and is then destroyed.
                            textMove.rectTransform.SetLocalPositionY(550f);
                            textMove.rectTransform.DOAnchorPosY(120f, 1.0f).SetRelative().SetEase(Ease.OutCubic);
                            textMove.color = new Color(1f, 1f, 1f, 1f);
                            textMove.DOFade(0, 1.0f).SetEase(Ease.InCubic).OnComplete(() => Destroy(textMove.gameObject));
                            textMove.text = string.Format("+{0}",GetCoin[coin_index]);
                        });

                    });
                });
            };

            //スピンボタン
            _BtnSpin?.OnClickAsObservable()
                .ThrottleFirst(System.TimeSpan.FromSeconds(0.1)) //BtnでChangeSceneしているため
                .Subscribe(_ =>
                {
                    // The first press spins for free. Every later press needs a rewarded video.
                    if(!adVideo)
                    {
                        spinAct();
                        adVideo = true;
                    }
                    else
                    {
                        // Disabled while the video plays. The reward callback spins, and the close
                        // callback reattaches the button to video availability and re-enables
                        // cancel.
                        _BtnSpin.interactable = false;
                        AdVideo.Show(() =>
                        {
                            spinAct();
                        },closeAct:true,() =>
                        {
                            AdVideo.OnStream()?.Subscribe(x => _BtnSpin.interactable = x).AddTo(this);
                            _BtnCancel.interactable = true;
                        });
                    }
                });

            //キャンセルボタン
            _BtnCancel?.OnClickAsObservable()
                .ThrottleFirst(System.TimeSpan.FromSeconds(0.1)) //BtnでChangeSceneしているため
                .Subscribe(_ =>
                {
                    // Runs the callback given to Show. It then goes back to the scene before
                    // Roulette, but only when Roulette is last in the scene list and another scene
                    // precedes it.
                    _Action?.Invoke();
                    var reScenes = SceneManager.Instance._SceneList;
                    if(!reScenes.IsNullOrEmpty() && reScenes.Last() == nameof(Roulette)
                                                                        && reScenes.Count > 1)
                    {
                        SceneManager.Instance?.Change(reScenes[reScenes.Count - 2], true);
                    }
                    SoundManager.Instance?.PlaySe(SoundManager.Se.Decide);
                });

        }
    }
}
