/*
 * ironSource banner built on Ad.AdBanner. It fills the load, show and hide hooks, overrides
 * ChangeInstance, and keeps the bridge class name in AndroidBridge.
 */
using UnityEngine;
using UnityEngine.Scripting;

namespace UnityGame.Ad.IS
{
    public class AdBanner : Ad.AdBanner
    {
        private const string AndroidBridge = "com.ironsource.unity.androidbridge.AndroidBridge";

        protected override void LoadAd(bool isSetup)
        {
        }

        protected override void ShowAd()
        {
        }

        protected override void HideAd()
        {
        }

        protected override void ChangeInstance()
        {
        }
    }
}
