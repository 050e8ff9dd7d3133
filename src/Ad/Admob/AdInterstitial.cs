/*
 * Admob interstitial. It registers as the static instance in base.Start and then calls its Load.
 */
using System;
using UnityEngine;

namespace UnityGame.Ad.Admob
{
    public class AdInterstitial : Ad.AdInterstitial
    {
        protected override void Start()
        {
            base.Start();
            Load();
        }

        private static void Load()
        {
        }

        protected override void ShowAd(Action act)
        {
        }
    }
}
