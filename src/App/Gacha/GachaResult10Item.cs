/*
 * One slot in the ten-pull result view. On Awake it takes its slot number from the part of its
 * GameObject name after the class name and listens for results whose zero-based Index matches.
 * Each result sets the goods sprite fitted to the slot and shows the new icon for non-medal items
 * whose code is not in GotPresents. It then pops the slot in with a small overshoot.
 */
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App.Network.Api;

namespace UnityGame.App.Gacha
{
    public class GachaResult10Item : MonoBehaviour
    {
        /// <summary>
        /// Pairs a zero-based slot index with the capsule drawn for that slot.
        /// </summary>
        public class Data
        {
            public int Index { get; set; }
            public CapsuleItem Capsule { get; set; }
            public Data(int index, CapsuleItem capsule)
            {
                Index = index;
                Capsule = capsule;
            }
        }

        [SerializeField] private Image _Goods = null;
        [SerializeField] private GameObject _IconNew = null;

        void Awake()
        {
            // The size at Awake serves as the bounding box, so each result is fitted to it rather
            // than to the last fitted size.
            Vector2 defaultSize = _Goods.rectTransform.sizeDelta;
            var gb = GameObject.FindWithTag("Gacha");
            var gacha = gb != null ? gb.GetComponent<GachaPresenter>() : null;
            if(gacha != null)
            {
                // A name like GachaResult10Item3 gives 3, which matches Index 2; text after the
                // class name that is not a number makes int.Parse throw.
                int no = int.Parse(gameObject.name.Substring(
                    typeof(GachaResult10Item).Name.Length));
                gacha.OnStreamResult10()
                .Where(x => x.Index == no - 1)
                .Subscribe(x => {
                    _Goods.sprite = gacha.GetGoodsSprite(x.Capsule);
                    Vector2 size = _Goods.sprite.rect.size;
                    // Scaling both sides by the longer sprite side keeps the aspect ratio: a
                    // 200x100 sprite in a 100x100 slot becomes 100x50.
                    float div = Mathf.Max(size.x, size.y);
                    Vector2 ofs = defaultSize;
                    ofs.x *= size.x / div;
                    ofs.y *= size.y / div;
                    _Goods.rectTransform.sizeDelta = ofs;
                    _IconNew.SetActive(!x.Capsule.IsMedal &&
                        !Manager.SaveManager.Instance.Gacha.GotPresents
                            .Any(y => y.Equals(x.Capsule.code)));
                    transform.localScale = Vector3.one * 0.01f;
                    LeanTween.scale(gameObject, Vector3.one * 1.2f, 0.3f).setEaseLinear();
                    LeanTween.scale(gameObject, Vector3.one, 0.15f).setDelay(0.3f).setEaseLinear();
                });
            }
            // Stops any running pop tweens on this object when it is disabled.
            this.OnDisableAsObservable()
            .Subscribe(_ => {
                LeanTween.cancel(gameObject);
            });
        }
    }
}
