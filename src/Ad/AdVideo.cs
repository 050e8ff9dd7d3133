/*
 * Static front for rewarded video. Show stores the callbacks and the closeAct mode on the
 * last-started instance, then calls ShowAd. Subclasses report back through OpenAd, Complete and
 * CloseAd, and publish readiness through _StreamLoad. OpenAd pauses the background music and
 * CloseAd resumes it.
 */
using System;
using UniRx;
using UnityGame.App.Manager;
using UnityEngine;
using UnityEngine.Events;

namespace UnityGame.Ad
{
    public abstract class AdVideo : MonoBehaviour
    {
        private static AdVideo _Instance = null;
        
        private UnityAction _CompleteCallback = null;
        private UnityAction _FailedCallback = null;

        /// <summary>
        /// When true, the callback waits for CloseAd: the complete callback if Complete ran, the
        /// failed one otherwise. When false, Complete fires at once and CloseAd fires neither.
        /// </summary>
        private bool _IsCloseAct = false;
        private bool _IsComplete = false;
        
        protected ReactiveProperty<bool> _StreamLoad = new ReactiveProperty<bool>();

        protected abstract void ShowAd();

        protected virtual void Start()
        {
            _Instance = this;
        }

        protected void OpenAd()
        {
            SoundManager.Instance?.PauseBgm();
        }
        
        protected void CloseAd()
        {
            if (_IsCloseAct)
            {
                if (_IsComplete)
                {
                    _CompleteCallback?.Invoke();
                }
                else
                {
                    _FailedCallback?.Invoke();
                }
            }
            
            SoundManager.Instance?.ResumeBgm();
        }
        
        protected void Complete()
        {
            Debug.Log("IS_AdVideo_Complete!");
            if (!_IsCloseAct)
            {
                _CompleteCallback?.Invoke();
            }
            else
            {
                // Remembered so that CloseAd picks the complete callback.
                _IsComplete = true;
            }
        }

        
        //完了アクション
        public static void Show(UnityAction completeCb, bool closeAct = false, UnityAction failedCb = null)
        {
            if (_Instance == null) return;
            // Reset on each call so a reward from an earlier showing does not count.
            _Instance._IsComplete = false;
            _Instance._IsCloseAct = closeAct;
            _Instance._CompleteCallback = completeCb;
            _Instance._FailedCallback = failedCb;
            _Instance.ShowAd();
        }

        public static IObservable<bool> OnStream()
        {
            // Returns null, not an empty stream, while no instance has started.
            if (_Instance == null) return null;
            return _Instance._StreamLoad;
        }
    }
}
