/*
 * The subclass that ran Start last becomes _Instance. Show passes the optional action to its
 * ShowAd and does nothing before any Start.
 */
using System;
using UniRx;
using UnityEngine;

namespace UnityGame.Ad
{
    public abstract class AdInterstitial : MonoBehaviour
    {
        private static AdInterstitial _Instance = null;

        protected virtual void Start()
        { 
            _Instance = this;
        }

        public static void Show(Action act = null)
        { 
            _Instance?.ShowAd(act);
        }

        protected abstract void ShowAd(Action act);
    }
}
