/*
 * Admob rectangle built on Ad.AdBanner, so it shares the banner's static slot and 320 by 50
 * layout. PostHideAd repeats HideAd.
 */
using UnityEngine;

namespace UnityGame.Ad.Admob
{
    public class AdRectangle : Ad.AdBanner
    {
        protected override void LoadAd(bool isSetup)
        {
        }

        protected override void ShowAd()
        {
        }

        protected override void HideAd()
        {
        }

        protected override void PostHideAd()
        {
            HideAd();
        }
    }
}
