/*
 * ironSource interstitial. Start hooks the SDK close event, which runs the stored ClosedAct and
 * reloads, then starts the first load. ShowAd adds one to _ShowCount on every call, ready or not.
 */
using System;
using UniRx;
using UnityGame.Utility;
using UnityEngine;

namespace UnityGame.Ad.IS
{
    public class AdInterstitial : Ad.AdInterstitial
    {
        public static int _ShowCount { get; private set; } = 0;

        protected override void Start()
        {
            base.Start();
            IronSourceEvents.onInterstitialAdClosedEvent += () =>
            {
                ClosedAct?.Invoke();
                Load();
            };
            Load();
        }

        private static void Load()
        {
            IronSource.Agent.loadInterstitial();
        }

        public static bool _IsLoad
        {
            get { return IronSource.Agent.isInterstitialReady(); }
        }

        protected override void ShowAd(Action act)
        {
            if (_IsLoad)
            {
                IronSource.Agent.showInterstitial();
            }
            else
            {
                Load();
                // With no ad ready, the action runs at once and is cleared. ClosedAct then becomes
                // null, and a later close event has nothing to run.
                act?.Invoke();
                act = null;
            }

            _ShowCount++;
                        
            ClosedAct = act;
        }


        private static Action ClosedAct;
    }
}
