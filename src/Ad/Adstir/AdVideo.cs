/*
 * Adstir rewarded video built on Ad.AdVideo, with the Spot and MediaUserId constants. Start only
 * runs the base registration.
 */
using UnityEngine;

namespace UnityGame.Ad.Adstir
{
    public class AdVideo : Ad.AdVideo
    {
        private const int    Spot          = 1;
        private const string MediaUserId = "";

        private bool _IsCompleted;

        protected override void Start()
        {
            base.Start();
        }
        
        protected override void ShowAd()
        {
        }

        private void Load()
        {
        }
    }
}
