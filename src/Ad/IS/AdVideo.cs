/*
 * ironSource rewarded video built on Ad.AdVideo. Start routes the reward event to Complete and
 * availability to _StreamLoad. It also routes the open and close events to OpenAd and CloseAd.
 */
using UnityEngine;

namespace UnityGame.Ad.IS
{
    public class AdVideo : Ad.AdVideo
    {
        protected override void Start()
        {
            base.Start();
            IronSourceEvents.onRewardedVideoAdRewardedEvent += (placement) =>
            {
                Complete();
            };
            
            // 広告枠の読み出し可能状態の変化を監視します。 
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += (available) =>
            {
                _StreamLoad.Value = available;
            };  
            
            //　対象広告枠が表示され、ユーザーの操作が可能になったことにより、呼び出されます。
            IronSourceEvents.onRewardedVideoAdOpenedEvent += () =>
            {
                OpenAd();
            };

            //　対象広告枠が閉じられた後に呼び出されます。ユーザーの操作はインタースティシャル広告が閉じられた後になります。 
            IronSourceEvents.onRewardedVideoAdClosedEvent += () =>
            {
                CloseAd();
            };
        }

        protected override void ShowAd()
        {
            // With no video available, CloseAd runs at once. A closeAct caller gets its failed
            // callback, and without closeAct no callback runs.
            if(IronSource.Agent.isRewardedVideoAvailable())
                IronSource.Agent.showRewardedVideo();
            else
                CloseAd();
        }
    }
}
