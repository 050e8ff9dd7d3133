/*
 * Shares campaign data between components through one reactive property. SetData wraps the network
 * campaign record together with a deadline of 23:59:59 on the coming Sunday. OnStream returns that
 * same property, so each subscriber gets the latest value as soon as it subscribes.
 * CampaignButtonPresenter shows its image only while a campaign record is present, and it opens
 * the CampaignPresenter UI on throttled clicks.
 */
namespace UnityGame.App.Gacha
{
    using UnityEngine;
    using UniRx;
    using System;
    using UnityEngine.UI;
    using UnityEngine.AddressableAssets;
    using UnityGame.Core;
    using UnityGame.App.Network;
    using UnityGame.App.Network.Api;
    using UnityGame.App.Manager;

    public class CampaignData
    {
        public UnityGame.App.Network.Api.CampaignData Campaign { get; set; }
        public DateTime LimitDate { get; set; }
    }

    /// <summary>
    /// キャンペーン広告
    /// </summary>
    public class Campaign : MonoBehaviour
    {
        private ReactiveProperty<CampaignData> _Stream;

        public void SetData(UnityGame.App.Network.Api.CampaignData data)
        {
            // The property is created lazily here and in OnStream, so subscribers may attach
            // before any data arrives, in either call order.
            if (_Stream == null) _Stream = new ReactiveProperty<CampaignData>();

            DateTime date = TimeManager.Instance.NowDateTime;
            // DayOfWeek counts Sunday as 0, so this moves to the next Sunday: a Wednesday (3) adds
            // 4 days, and a Sunday adds 7, moving to the following Sunday.
            date = date.AddDays(7 - (int)date.DayOfWeek);
            date = new DateTime(date.Year, date.Month, date.Day,  23, 59, 59);

            _Stream.Value = new CampaignData() { Campaign = data, LimitDate = date };
        }

        public IObservable<CampaignData> OnStream()
        {
            if (_Stream == null) _Stream = new ReactiveProperty<CampaignData>();

            return _Stream;
        }
    }

    public class CampaignButtonPresenter : MonoBehaviour
    {
        void Start()
        {
            Image image = this.GetComponent<Image>();

            // キャンペーンの表示切り替え
            GameObject.FindWithTag("Campaign").GetComponent<Campaign>().OnStream()
                .Subscribe(x =>
                {
                    // The property starts out null, so the image stays hidden until SetData
                    // supplies a record whose campaign field is set.
                    image.enabled = x != null && x.Campaign != null && x.Campaign.campaign != null;
                }).AddTo(this);

            this.GetComponent<Button>().OnClickAsObservable()
                .ThrottleFirst(System.TimeSpan.FromSeconds(0.1f))
                .Subscribe(_ =>
                {
                    Manager.UIManager.Instance.Show(typeof(CampaignPresenter).Name);
                });
        }
    }
}
