/*
 * ironSource rectangle banner driven by three static flags. LoadAd requests a bottom rectangle,
 * hides it and shifts its Android container. The loaded event sets _IsLoaded. ShowAd only clears
 * _IsHideAd. HideAd sets that flag and, if a banner is displayed, hides it or replaces it.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityGame.Utility;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Scripting;

namespace UnityGame.Ad.IS
{
    public class AdRectangle : Ad.AdRectangle
    {
        private const string AndroidBridge = "com.ironsource.unity.androidbridge.AndroidBridge";

        public static bool _IsLoaded { get; private set; } = false;
        public static bool _IsShowAd { get; private set; } = false;
        public static bool _IsHideAd { get; private set; } = true;

        private const float Offset = -52f;
        private const int MaxError = 10;
        private const int RefreshCount = 5;
        
        protected override void Start()
        {
            base.Start();
            var errorCount = 0;
            LoadAd();
            
            // This is where display happens, on the first frame where the banner is loaded, not
            // displayed and not hidden. A ShowAd made before loading finishes therefore takes
            // effect once the load arrives.
            this.UpdateAsObservable().Where(_ => !_IsShowAd && !_IsHideAd && _IsLoaded)
                .Subscribe(_ =>
                {
                    _IsShowAd = true;
                    _ShowCount++;
                    
                    IronSource.Agent.displayBanner();
                });

            IronSourceEvents.onBannerAdLoadFailedEvent += e =>
            {
                // With MaxError 10, nine retries follow the first failure and then retrying stops.
                // A successful load resets the count.
                if (++errorCount < MaxError)
                {
                    LoadAd();
                }
                Debug.Log($"onBannerAdLoadFailedEvent : {e}");
            };
            IronSourceEvents.onBannerAdLoadedEvent += () =>
            {
                errorCount = 0;
                _IsLoaded = true;
                
                Debug.Log("ISonBannerAdLoadedEvent");
            };
        }

        private static int _ShowCount = 0;

        private static void LoadAd()
        {
            // Clearing both flags keeps the update check from displaying anything until the new
            // load succeeds.
            _IsLoaded = false;
            _IsShowAd = false;
            
            IronSource.Agent.loadBanner(IronSourceBannerSize.RECTANGLE, IronSourceBannerPosition.BOTTOM);
            IronSource.Agent.hideBanner();

            var density = ScreenUtility.GetDensity();
            
            AndroidJavaObject ins = null;
            using (var ironSourceUnityClass = new AndroidJavaClass(AndroidBridge))
            {
                ins = ironSourceUnityClass.CallStatic<AndroidJavaObject>("getInstance");
            }
            
            // The move runs on the Android UI thread. At density 3, Offset gives setTranslationY
            // -156 pixels, which moves the container up.
            new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                var obj = ins?.Get<AndroidJavaObject>("mBannerContainer");
                obj?.Call("setTranslationY", Offset * density);
            }));
        }

        protected override void LoadAd(bool isSetup)
        {
        }

        protected override void ShowAd()
        {
            _IsHideAd = false;
        }

        protected override void HideAd()
        {
            _IsHideAd = true;
            if (_IsShowAd)
            {
                // With RefreshCount 5, the first four hides only hide the banner. The hide after
                // the fifth display destroys it, resets the count and reloads 0.1 s later.
                if (_ShowCount < RefreshCount)
                {
                    IronSource.Agent.hideBanner();
                }
                else
                {
                    _ShowCount = 0;
                    IronSource.Agent.destroyBanner();
                    DOVirtual.DelayedCall(0.1f, () => LoadAd());
                }
                _IsShowAd = false;
            }
        }
        
        protected override void ChangeInstance()
        {
        }
    }
}
