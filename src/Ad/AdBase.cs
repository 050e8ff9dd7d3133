/*
 * Shared show, hide and load state for placement ads. Start clears _IsShow, registers the instance
 * with its subclass, loads in setup mode and builds the texture. ShowBase and HideBase check
 * _IsShow, so repeated calls are ignored.
 */
using System;
using UnityGame.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace UnityGame.Ad
{
    public abstract class AdBase : MonoBehaviour
    {
        protected bool _IsShow;

        /// <summary>
        /// A single field shared by every subclass, banner and popup alike. When a different
        /// placement shows or loads, it calls ChangeInstance first.
        /// </summary>
        private static AdBase _CurrentInstance = null;

        protected abstract void SetInstance(AdBase instance);
        protected abstract void ShowAd();
        protected abstract void HideAd();
        protected abstract void LoadAd(bool isSetup);

        protected abstract void CreateTexture();

        protected virtual void PostHideAd(){}

        protected virtual void ChangeInstance(){}
        
        protected virtual void Start()
        {
            _IsShow = false;
            SetInstance(this);
            LoadAd(true);
            CreateTexture();
        }

        public void ShowBase()
        {
            if(_IsShow) return;
            _IsShow = true;
            if (_CurrentInstance != this)
            {
                _CurrentInstance = this;
                ChangeInstance();
                // The reload happens only when this placement takes over from another; after that,
                // ShowAd runs.
                LoadAd(false);
            }
            ShowAd();
        }
        public void HideBase()
        {
            if(!_IsShow) return;
            _IsShow = false;
            HideAd();
            PostHideAd();
        }

        public void LoadBase()
        {
            if (_CurrentInstance != this)
            {
                _CurrentInstance = this;
                ChangeInstance();
            }
            
            LoadAd(false);
            // The ad ends up loaded but hidden, and _IsShow is left unchanged.
            HideAd();
        }

        protected void CreateTexture(int width, int height, Func<int, int> offset = null)
        {
        }

        private void CreateTexture(int x, int y, int width, int height)
        {
        }

        private void OnGUI()
        {
        }
    }
}
