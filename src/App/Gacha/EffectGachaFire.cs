/*
 * Runs a looping fire flare. Play activates the object, stores the sprite-changing callback and
 * starts a cycle through Reboot. Each cycle waits a random 0.2 to 0.8 s. It then grows the sprite
 * from zero to double size while fading it in, fades it out, and reboots.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Events;

namespace UnityGame.App.Gacha
{
    public class EffectGachaFire : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer _Sprite = null;

        private UnityAction<SpriteRenderer> _ChangeSprite;
        private float _Timer;

        void Start()
        {
            // The countdown ticks only while _Timer is positive, so PlayAnim fires once when it
            // crosses zero and the timer stays idle until Reboot sets it again.
            this.UpdateAsObservable()
            .Where(_ => _Timer > 0f)
            .Subscribe(_ => {
                _Timer -= Time.deltaTime;
                if(_Timer <= 0f)
                {
                    PlayAnim();
                }
            });
        }

        public void Play(UnityAction<SpriteRenderer> cb)
        {
            gameObject.SetActive(true);
            _ChangeSprite = cb;
            Reboot();
        }

        private void Reboot()
        {
            _Timer = UnityEngine.Random.Range(0.2f, 0.8f);
            _Sprite.transform.localScale = Vector3.zero;
            _ChangeSprite?.Invoke(_Sprite);
        }

        private void PlayAnim()
        {
            LeanTween.scale(_Sprite.gameObject, Vector3.one * 2f, 0.3f)
            .setEaseLinear()
            .setOnComplete(() => {
                LeanTween.alpha(_Sprite.gameObject, 0f, 0.4f)
                .setDelay(0.2f)
                .setEaseLinear()
                .setOnComplete(Reboot);
            });
            LeanTween.alpha(_Sprite.gameObject, 1f, 0.1f);
        }
    }
}
