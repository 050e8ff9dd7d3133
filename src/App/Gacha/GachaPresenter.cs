/*
 * Runs a gacha draw. The menu's stream sends a draw count: zero marks the first visit and opens
 * the tutorial, and any other count spends gold tickets and picks prizes. Draw pushes the
 * capsules, their staggered actions, the top-rarity effect and the multi-draw results into
 * subjects that views subscribe to. It then records the prizes and saves. After a fixed delay it
 * sends Rare.Max to end the effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityGame.App.Collection;
using UnityGame.App.Manager;
using UnityGame.App.Network.Api;
using UnityGame.Utility;

namespace UnityGame.App.Gacha
{
    /// <summary>レア度 (Max は演出停止)</summary>
    public enum Rare
    {
        /// <summary>
        /// Order matters: Draw takes the highest value with Max, and each value below Max is also
        /// used as an index into _PrefabCapsule.
        /// </summary>
        N,
        R,
        SR,
        SSR,
        Max,
    }

    /// <summary>
    /// ガチャ本体 ("Gacha"タグ)
    /// メニューの回数で抽選し、カプセル・演出・結果を流す
    /// </summary>
    public class GachaPresenter : MonoBehaviour
    {
        /// <summary>
        /// Gap between capsule actions in a multi draw; ten capsules start at 0, 0.2 and so on up
        /// to 1.8 seconds.
        /// </summary>
        private const float CapsuleDelay = 0.2f;
        /// <summary>
        /// Seconds after a draw before the effect is stopped with Rare.Max.
        /// </summary>
        private const float EffectSec = 4f;

        /// <summary>レア度ごとのカプセル</summary>
        [SerializeField] private PrefabSprite[] _PrefabCapsule = null;

        private Subject<CapsuleGacha.DataCapsule> _StreamCapsule = new Subject<CapsuleGacha.DataCapsule>();
        private Subject<CapsuleGacha.DataAction> _StreamCapsuleAction = new Subject<CapsuleGacha.DataAction>();
        private Subject<Rare> _StreamEffect = new Subject<Rare>();
        private Subject<GachaResult10Item.Data> _StreamResult10 = new Subject<GachaResult10Item.Data>();
        private Sprite _SpriteBlank;

        public IObservable<CapsuleGacha.DataCapsule> OnStreamCapsule() => _StreamCapsule;
        public IObservable<CapsuleGacha.DataAction> OnStreamCapsuleAction() => _StreamCapsuleAction;
        public IObservable<Rare> OnStreamEffect() => _StreamEffect;
        public IObservable<GachaResult10Item.Data> OnStreamResult10() => _StreamResult10;

        void Start()
        {
            ((IObservableEx<int>)FindObjectOfType<GachaMenuPresenter>()).OnStream()
            .Subscribe(times => {
                // Zero is the first-visit signal, not a draw; the visit flag is stored and saved
                // before the tutorial opens.
                if(times == 0)
                {
                    // 初回はチュートリアル
                    SaveManager.Instance.Gacha.IsGachaVisited = true;
                    SaveManager.Instance.Save();
                    UIManager.Instance.Show(nameof(FirstVisitedPresenter));
                }
                else
                {
                    Draw(times);
                }
            }).AddTo(this);
        }

        private void Draw(int times)
        {
            SaveManager.GachaData save = SaveManager.Instance.Gacha;
            // Takes one gold ticket per draw through the masked setter.
            save.TicketGold -= times;

            // Only goods whose code contains the voice image code or the medal code can be drawn.
            // Each pick is uniform over this list, and repeats are allowed.
            List<PresentAssets.Present> pool = PresentAssets.Presents
                .Where(x => x.Code.IndexOf(Define.CodeVoiceimage) >= 0 || x.Code.IndexOf(Define.CodeMedal) >= 0).ToList();
            List<CapsuleItem> items = Enumerable.Range(0, times)
                .Select(_ => pool[Utility.Utility.GetRandom(pool.Count)])
                .Select(x => new CapsuleItem() { code = x.Code, rare = x.Rare }).ToList();

            for(int i = 0; i < times; i++)
            {
                int rare = (int)items[i].rare;
                // A single draw sends index -1 and a multi draw sends each position. A rarity with
                // no matching prefab sends null.
                _StreamCapsule.OnNext(new CapsuleGacha.DataCapsule(times == 1 ? -1 : i,
                    rare < _PrefabCapsule.Length ? _PrefabCapsule[rare] : null));
            }
            if(times > 1)
            {
                for(int i = 0; i < times; i++) _StreamCapsuleAction.OnNext(new CapsuleGacha.DataAction(i, i * CapsuleDelay));
            }
            // Sends the highest rarity among the items; for example N, SR and R give SR.
            _StreamEffect.OnNext(items.Max(x => x.rare));
            if(times > 1)
            {
                // 「NEW」判定のため、所持登録より先に流す
                for(int i = 0; i < times; i++) _StreamResult10.OnNext(new GachaResult10Item.Data(i, items[i]));
            }

            // Medals only raise the count. Other goods are added to GotPresents once, so a repeat
            // leaves the list unchanged.
            items.ForEach(x => {
                if(x.IsMedal) save.RaphaelMedal++;
                else if(!save.GotPresents.Contains(x.code)) save.GotPresents.Add(x.code);
            });
            SaveManager.Instance.Save();

            // AddTo ties the delayed stop to this object, so it is dropped if the object is
            // destroyed first.
            Observable.ReturnUnit()
            .Delay(TimeSpan.FromSeconds(EffectSec))
            .Subscribe(_ => {
                _StreamEffect.OnNext(Rare.Max);
            }).AddTo(this);
        }

        /// <summary>ゴッズの画像 (Resources/Goods/コード、無ければ空白)</summary>
        public Sprite GetGoodsSprite(CapsuleItem capsule)
        {
            Sprite sprite = Resources.Load<Sprite>("Goods/" + capsule.code);
            if(sprite != null) return sprite;
            // The blank sprite is built on the first miss and reused for every item without an
            // image.
            if(_SpriteBlank == null)
            {
                _SpriteBlank = Sprite.Create(new Texture2D(256, 256), new Rect(0, 0, 256, 256), new Vector2(0.5f, 0.5f));
            }
            return _SpriteBlank;
        }
    }
}
