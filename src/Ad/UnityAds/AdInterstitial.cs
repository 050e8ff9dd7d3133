/*
 * Unity Ads interstitial with its placement in PlacementId. Start only runs the base registration.
 */
using System;
using UnityEngine;

namespace UnityGame.Ad.UnityAds
{
    public class AdInterstitial : Ad.AdInterstitial
    {
        private const string PlacementId = "video";

        protected override void Start()
        {
            base.Start();
        }

        protected override void ShowAd(Action act)
        {
        }
    }
}
