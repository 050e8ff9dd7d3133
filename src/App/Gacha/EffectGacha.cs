/*
 * Drives the gacha burst effect. On Start it collects the child star and fire effects, hides them,
 * and subscribes to the effect stream of the GachaPresenter on the Gacha-tagged object. A rarity
 * below Rare.Max plays the effect and Rare.Max stops it. Play spreads the stars evenly around a
 * circle, starts the fire effects from rarity R upward, and scales the light in with a small
 * overshoot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace UnityGame.App.Gacha
{
    public class EffectGacha : MonoBehaviour
    {
        /// <summary>
        /// 演出の数
        /// </summary>
        private readonly int[] EffectNum = new int[]
        {
            6, 10, 16, 16
        };

        [SerializeField] private GameObject _Light = null;
        [SerializeField] private Sprite[] _SpriteFire = null;

        private List<EffectGachaStar> _ListStar = new List<EffectGachaStar>();
        private List<EffectGachaFire> _ListFire = new List<EffectGachaFire>();

        void Start()
        {
            _ListStar = GetComponentsInChildren<EffectGachaStar>().ToList();
            _ListFire = GetComponentsInChildren<EffectGachaFire>().ToList();
            DisableEffect();
            var gb = GameObject.FindWithTag("Gacha");
            var gacha = gb != null ? gb.GetComponent<GachaPresenter>() : null;
            // If there is no Gacha-tagged object with a GachaPresenter, nothing subscribes and the
            // effect stays hidden.
            if(gacha != null)
            {
                gacha.OnStreamEffect()
                .Where(x => x < Rare.Max)
                .Subscribe(x => {
                    Play(x);
                }).AddTo(this);
                gacha.OnStreamEffect()
                .Where(x => x == Rare.Max)
                .Subscribe(_ => {
                    Stop();
                }).AddTo(this);
            }
        }

        private void DisableEffect()
        {
            foreach(var item in _ListStar)
            {
                item.gameObject.SetActive(false);
            }
            foreach(var item in _ListFire)
            {
                item.gameObject.SetActive(false);
            }
        }

        private void Play(Rare rare)
        {
            int num = EffectNum[(int)rare];
            for(int i = 0; i < num; i++)
            {
                // Stars are spaced evenly, so with 6 stars each step is 60 degrees and star i sits
                // at 60*i; the ±0.3 jitter is added to the base radius inside EffectGachaStar.
                _ListStar[i].Play(360f / num * i, UnityEngine.Random.Range(-0.3f, 0.3f));
            }

            // Fire plays only for rarities at or above R in enum order; the callback picks a
            // random sprite from _SpriteFire each time a fire restarts its cycle.
            if(rare >= Rare.R)
            {
                foreach(var item in _ListFire)
                {
                    item.Play(sprite => {
                        sprite.sprite = _SpriteFire[
                            UnityEngine.Random.Range(0, _SpriteFire.Length)];
                    });
                }
            }

            _Light.SetActive(true);
            // The light grows from zero to 1.2 over 0.2 s, then the second tween, delayed by 0.2
            // s, settles it to 1 over 0.1 s.
            _Light.transform.localScale = Vector3.zero;
            LeanTween.scale(_Light, Vector3.one * 1.2f, 0.2f).setEaseLinear();
            LeanTween.scale(_Light, Vector3.one, 0.1f).setEaseLinear().setDelay(0.2f);
        }

        private void Stop()
        {
            // Hides the light and every collected star and fire object.
            _Light.SetActive(false);
            DisableEffect();
        }
    }
}
