/*
 * Animates one star. Play resets it to the center at a random scale of 0.5 to 1 and moves it
 * outward along the given angle. When it arrives it loops: after a random delay it grows to full
 * scale, then shrinks to zero, then waits a short random time and repeats.
 */
using UniRx;
using UnityEngine;

namespace UnityGame.App.Gacha
{
    public class EffectGachaStar : MonoBehaviour
    {
        [SerializeField] private Transform _Star = null;

        public void Play(float angle, float dist)
        {
            gameObject.SetActive(true);
            _Star.localPosition = Vector3.zero;
            _Star.localScale = Vector3.one * UnityEngine.Random.Range(0.5f, 1f);
            var q = Quaternion.Euler(0f, 0f, angle);
            // Rotating (0, 1.8 + dist) by the angle places the star at radius 1.8 plus the jitter,
            // so a dist of -0.3 gives 1.5.
            LeanTween.moveLocal(_Star.gameObject, q * new Vector3(0f, 1.8f + dist), 0.3f)
            .setOnComplete(OnCompleteMove);
        }

        private void OnCompleteMove()
        {
            // The loop ends when this component is disabled or when the _Star object itself has
            // been deactivated.
            if(!enabled || !_Star.gameObject.activeSelf)
            {
                return;
            }
            LeanTween.scale(_Star.gameObject, Vector3.one, 0.4f)
            .setDelay(UnityEngine.Random.Range(0f, 1f))
            .setEaseLinear()
            .setOnComplete(() => {
                LeanTween.scale(_Star.gameObject, Vector3.zero, 0.3f)
                .setDelay(0.25f)
                .setEaseLinear()
                .setOnComplete(() => {
                    Observable.ReturnUnit()
                    .Delay(System.TimeSpan.FromSeconds(Utility.Utility.GetRandom(2, 8) * 0.1f))
                    .Take(1)
                    .Subscribe(_ => {
                        OnCompleteMove();
                    })
                    .AddTo(this);
                });
            });
        }
    }
}
