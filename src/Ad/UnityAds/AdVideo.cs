/*
 * Unity Ads rewarded video with its placement in PlacementId. Start only registers the base
 * instance.
 */
using UniRx;
using UnityEngine;

namespace UnityGame.Ad.UnityAds
{
    public class AdVideo : Ad.AdVideo
    {
        private const string PlacementId = "rewardedVideo";

        protected override void Start()
        {
            base.Start();
        }

        protected override void ShowAd()
        {
        }
    }
}
