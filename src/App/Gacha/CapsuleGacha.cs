/*
 * Animates one capsule in a gacha result. It takes the sprites for its two halves from the
 * GachaPresenter capsule stream. Ten-pull capsules also play a pop-in, fly-out and fade sequence
 * when the action stream names their slot. A capsule under a parent whose name starts with Gacha10
 * claims the next slot, 0 to 9, from a static counter in Awake. Other capsules react only to index
 * -1 and never get an action. SetActiveChild is switched on only for the fly-out and fade;
 * disabling the object switches it off and cancels tweens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App.Collection;
using UnityGame.Core;
using UnityGame.Utility;

namespace UnityGame.App.Gacha
{
    public class CapsuleGacha : MonoBehaviour
    {
        private const float MoveTime = 0.5f;
        private const float FadeTime = 1.0f;

        [SerializeField]
        private Image _ImageUpper;
        [SerializeField]
        private Image _ImageLower;

        private static int _Index = 0;
        private static int _RandomIndex = 0;
        private Vector2 _DefaultPos;

        public class DataCapsule
        {
            public int Index { get; set; }
            public PrefabSprite PrefabSprite { get; set; }
            public DataCapsule(int index, PrefabSprite ps) { Index = index; PrefabSprite = ps; }
        }

        public class DataAction
        {
            public int Index { get; set; }
            public float Delay { get; set; }
            public DataAction(int index, float delay) { Index = index; Delay = delay; }
        }

        void Awake()
        {
            GachaPresenter gachaPresenter = GameObject.FindWithTag("Gacha")?.GetComponent<GachaPresenter>();
            if(gachaPresenter != null)
            {
                // ガチャ10の場合のみ呼び出し
                if(this.transform.parent.gameObject.name.StartsWith("Gacha10"))
                {
                    // The counter is static and never reset, so it keeps rising across scene
                    // loads. Modulo 10 keeps slots aligned only while capsules are created in
                    // groups of ten.
                    var index = _Index++ % 10; // シーンを読み込むたびに 0〜9
                    gachaPresenter.OnStreamCapsule()
                    .Where(x => x.Index == index)
                    .Subscribe(x => {
                        SetSprite(x.PrefabSprite);
                    }).AddTo(this);

                    gachaPresenter.OnStreamCapsuleAction()
                    .Where(x => x.Index == index)
                    .Subscribe(x => {
                        this.StartCoroutine( Play(x.Delay) );
                    }).AddTo(this);
                }
                else
                {
                    gachaPresenter.OnStreamCapsule()
                    .Where(x => x.Index == -1)
                    .Subscribe(x => {
                        // カプセル生成
                        SetSprite(x.PrefabSprite);
                    }).AddTo(this);
                }
            }

            // Captures the starting position so every replay of Play begins from the same place.
            _DefaultPos = this.transform.position;
            this.gameObject.SetActiveChild(false);
        }

        private void Start()
        {
            // 無効化が呼ばれたら、初期状態に戻し、カプセル破棄
            this.OnDisableAsObservable().Subscribe(_ => {
                this.gameObject.SetActiveChild(false);

                // Cancels every LeanTween tween on this object, so a half-finished animation does
                // not keep running while it is inactive.
                LeanTween.cancel(this.gameObject);
            });
        }

        private void SetSprite(PrefabSprite prefab)
        {
            // Sprites[0] goes to the upper half and Sprites[1] to the lower half. A null prefab
            // clears both images.
            _ImageUpper.sprite = prefab?.Sprites[0];
            _ImageLower.sprite = prefab?.Sprites[1];
        }

        private IEnumerator Play(float delay)
        {
            CanvasGroup cg = this.GetComponent<CanvasGroup>();
            cg.alpha = 1;

            this.transform.position = _DefaultPos;
            this.transform.localScale = Vector3.zero;

            bool isNext = false;

            // Scales up to 1.1 over 0.3 s (0.6 of MoveTime) after the delay. The next tween
            // settles it back to 1 over 0.1 s, starting at delay + 0.3 s, just as the first tween
            // ends.
            LeanTween.scale(this.gameObject, Vector3.one * 1.1f, MoveTime * 0.6f)
                .setDelay(delay)
                .setEaseLinear()
                .setOnStart(()=> {
                    // setOnStart fires once the delay has passed, so the coroutine moves on while
                    // the pop-in is still playing.
                    isNext = true;
                });
            LeanTween.scale(this.gameObject, Vector3.one, MoveTime * 0.2f )
                .setDelay( 0.3f + delay)
                .setEaseLinear();

            while(!isNext) yield return null;

            // 移動先
            Vector2 pos = Vector2.zero;

            // If the drawn quadrant matches the previous capsule's, it is bumped by one, so
            // consecutive capsules fly into different 90-degree sectors.
            int randomIndex = Utility.Utility.GetRandom(3);
            if(randomIndex == _RandomIndex) randomIndex++;
            _RandomIndex = randomIndex;
            // The angle is measured clockwise from straight up, because x uses sine and y uses
            // cosine. For example, quadrant 1 with 30 added gives 120 degrees, which is (0.87,
            // -0.5) before scaling.
            float theta = (Utility.Utility.GetRandom(90) + (randomIndex) * 90) * Mathf.Deg2Rad;
            pos.x = Mathf.Sin(theta);
            pos.y = Mathf.Cos(theta);
            // The vector is already unit length; this scales it to a target 400 units from the
            // origin.
            pos = pos.normalized * 400;

            this.gameObject.SetActiveChild(true);

            // The same flag is reused for each stage. It must be cleared before each tween so the
            // wait below blocks until that tween's callback fires.
            isNext = false;

            LeanTween.move(this.GetComponent<RectTransform>(), pos, MoveTime)
                .setOnComplete(()=> {
                    isNext = true;
                });

            while(!isNext) yield return null;

            isNext = false;

            LeanTween.alphaCanvas(cg, 0, FadeTime)
                .setOnComplete(()=> {
                    isNext = true;
                });

            while(!isNext) yield return null;

            this.gameObject.SetActiveChild(false);
        }
    }
}
