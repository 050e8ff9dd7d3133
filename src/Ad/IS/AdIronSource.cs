/*
 * Initializes the ironSource SDK for rewarded video, interstitial and banner units, and passes
 * Unity's pause state on to it. Awake precedes Start for objects loaded together, so the SDK is
 * set up before the ad classes in that scene load.
 */
using DG.Tweening;
using UnityEngine;

namespace UnityGame.Ad.IS
{
    public class AdIronSource : MonoBehaviour
    {
        /// <summary>
        /// onStart
        /// </summary>
        private void Awake()
        {
            IronSource.Agent.init("アプリキー", new string[]
            {
                IronSourceAdUnits.REWARDED_VIDEO,
                IronSourceAdUnits.INTERSTITIAL,
                IronSourceAdUnits.BANNER
            });
        }

        /// <summary>
        /// ポーズ
        /// </summary>
        /// <param name="isPaused"></param>
        private void OnApplicationPause(bool isPaused)
        {
            IronSource.Agent.onApplicationPause(isPaused);
        }
    }
}
