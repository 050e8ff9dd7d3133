/*
 * Admob popup rectangle filling the Ad.AdRectanglePopup hooks. It runs HideAd again after the base
 * hide.
 */
using UnityEngine;

namespace UnityGame.Ad.Admob
{
    public class AdRectanglePopup : Ad.AdRectanglePopup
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
            HideAd();//Androidのバナー回避
        }
    }
}
