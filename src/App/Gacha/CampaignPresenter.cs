/*
 * Two views are fed by the shared Campaign stream, and both skip its initial null value.
 * CampaignPresenter shows either an in-campaign panel with the campaign message or an
 * outside-campaign panel, loads a goods sprite through Addressables, and closes when any listed
 * close button is clicked. CampaignDateLimitPresenter fills a localized text template with the
 * deadline's month and day.
 */
namespace UnityGame.App.Gacha
{
    using System.Collections.Generic;
    using UnityEngine;
    using UniRx;
    using System;
    using UnityEngine.UI;
    using UnityEngine.AddressableAssets;
    using UnityGame.Core;
    using UnityGame.Core.UI;

    public class CampaignPresenter : UIBase
    {
        [SerializeField]
        private GameObject _Within;
        [SerializeField]
        private GameObject _Outside;
        [SerializeField]
        private List<Button> _BtnClose;
        [SerializeField]
        private Text _TextMessage;
        [SerializeField]
        private Image _ImageGoods;

        void Start()
        {
            GameObject.FindWithTag("Campaign").GetComponent<Campaign>().OnStream()
                .Where(x => x != null)
                .Subscribe(x => {
                    // Both panels are hidden first so that exactly one is active after each new
                    // value.
                    _Within.SetActive(false);
                    _Outside.SetActive(false);
                    if (x.Campaign.campaign != null) {
                        _Within.SetActive(true);
                        _TextMessage.text = x.Campaign.campaign.message;
                    } else {
                        _Outside.SetActive(true);
                    }
                }).AddTo(this);

            Addressables.LoadAsset<Sprite>("game_challenge_gamemachine").Completed += op => {
                _ImageGoods.sprite = op.Result;

                // Resizes the image to the loaded sprite's own pixel size.
                _ImageGoods.SetNativeSize();
            };

            _BtnClose.ForEach(x => {
                x.OnClickAsObservable()
                .Subscribe(_ => {
                    Close();
                });
            });
        }
    }
    public class CampaignDateLimitPresenter : MonoBehaviour
    {
        void Start()
        {
             Text text = this.GetComponent<Text>();
            // The template is fetched once; the {m} and {d} placeholders inside it are replaced on
            // every stream value.
            string format = Utility.TextData.Get("Campaign1");

            GameObject.FindWithTag("Campaign").GetComponent<Campaign>().OnStream()
                .Where(x => x != null)
                .Subscribe(x => {
                    // Rewrites the text from the untouched template each time, because once the
                    // placeholders are replaced they are gone. For example, a template "{m}/{d}"
                    // with a deadline of March 9 becomes "3/9".
                    text.text = format;
                    text.text = text.text.Replace("{m}", string.Format("{0}", x.LimitDate.Month));
                    text.text = text.text.Replace("{d}", string.Format("{0}", x.LimitDate.Day));
                }).AddTo(this);
        }
    }
}
