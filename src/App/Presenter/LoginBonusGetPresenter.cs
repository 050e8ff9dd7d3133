/*
 * Shows the popup for one received login bonus, driven by the stream from OnOpen. On open it reads
 * the bonus item from the popup parameter, shows its name and picks a sprite by searching the item
 * code for known code fragments. Only voice-image items show the decide button, which opens the
 * Collection view at that item. After a short delay, the first mouse-button release either closes
 * the popup or, when a campaign exchange count received from the Campaign object is met, hands
 * over to the GetGamePresenter popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using UniRx.Triggers;
using UnityGame.App.Gacha;
using UnityGame.App.Network.Api;
using UnityGame.App.Scene;
using UnityGame.App.Manager;
using UnityGame.Core;
using UnityGame.Core.UI;

namespace UnityGame.App.Presenter
{
    public class LoginBonusGetPresenter : UIBase
    {
        [SerializeField]
        private Image _ImageGoods;

        [SerializeField]
        private Text _TextName;

        [SerializeField] private Sprite _SpriteVoiceImage;
        [SerializeField] private Sprite _SpriteMedal;
        [SerializeField] private Sprite _SpriteTicketNormal;
        [SerializeField] private Sprite _SpriteTicketGold;
        [SerializeField] private Sprite _SpriteTicketGame;

        private void Start()
        {
            // These locals outlive each open: a reopen disposes the earlier subscriptions before
            // making new ones, and campaign_exchange_num is written by the campaign stream and
            // read by the click handler.
            System.IDisposable dispose = null;
            var campaign_exchange_num = 0;
            System.IDisposable disposeCampaign = null;
            OnOpen().Subscribe(_ =>
            {
                Network.Api.LoginBonusItem item = _PopupParam.GetParam<Network.Api.LoginBonusItem>();

                _TextName.text = item.name;

                // The decide button starts hidden on every open and is turned back on only in the
                // voice-image branch.
                GameObject decide = _UI.FindObject("ButtonDecide");
                decide.SetActive(false);

                // 画像設定
                if (item.code.IndexOf(Define.CodeVoiceimage) >= 0)
                {
                    // IndexOf matches the fragment anywhere in the code, so the first branch that
                    // matches wins and a code matching none keeps the current sprite. Voice images
                    // are also moved to Y -14.3.
                    _ImageGoods.sprite = _SpriteVoiceImage;
                    _ImageGoods.transform.SetLocalPositionY(-14.3f);
                    decide.SetActive(true);
                }
                else if (item.code.IndexOf(Define.CodeMedal) >= 0)
                {
                    _ImageGoods.sprite = _SpriteMedal;
                }
                else if (item.code.IndexOf(Define.CodeTicketNormal) >= 0)
                {
                    _ImageGoods.sprite = _SpriteTicketNormal;
                }
                else if (item.code.IndexOf(Define.CodeTicketGold) >= 0)
                {
                    _ImageGoods.sprite = _SpriteTicketGold;
                }
                else if (item.code.IndexOf(Define.CodeTicketExchange) >= 0)
                {
                    _ImageGoods.sprite = _SpriteTicketGame;
                }

                dispose?.Dispose();
                // Delay shifts every update event by two seconds before the mouse check runs, so
                // no release is acted on until about two seconds after opening. Take(1) ends the
                // subscription after the first release.
                dispose = this.UpdateAsObservable().Delay(System.TimeSpan.FromSeconds(2)).Where(__ => Input.GetMouseButtonUp(0)).Take(1).Subscribe(__ =>
                {
                    // For example, with an exchange count of 3, a saved platinum count of 5 shows
                    // GetGamePresenter and a count of 2 closes. A count still 0, because no
                    // campaign data has arrived yet, always closes.
                    if (campaign_exchange_num > 0 && SaveManager.Instance.Gacha.TicketPlatinum >= campaign_exchange_num)
                    {
                        SaveManager.Instance.Campaign.IsNotAccepted = true;
                        SaveManager.Instance.Save();

                        var param = new PopupParam();
                        param.SetClose(Close);
                        UIManager.Instance.Show(nameof(GetGamePresenter), param);
                    }
                    else
                    {
                        Close();
                    }
                }).AddTo(this);

                // Only the first decide press is handled.
                OnDecideObservable().Take(1).Subscribe(__ =>
                {
                    // If Collection is already the active scene, its tagged object is told which
                    // code to open. Otherwise the scene changes and the code travels in
                    // DefaultOpenData.
                    if (SceneManager.Instance.ActiveName.Equals(nameof(Collection)))
                    {
                        GameObject target = GameObject.FindWithTag("Collection");
                        target.GetComponent<Collection>().SetDefaultOpen(item.code);
                    }
                    else
                    {
                        SceneManager.Instance.Change(nameof(Collection), true, new Collection.DefaultOpenData() { Code = item.code });
                    }
                });

                disposeCampaign?.Dispose();
                // Entries with a null Campaign are skipped, and each accepted value overwrites the
                // count, so a click uses the latest value received.
                disposeCampaign = GameObject.FindWithTag("Campaign").GetComponent<Campaign>().OnStream().Where(x => x != null && x.Campaign != null).Subscribe(x => 
                {
                    campaign_exchange_num = x.Campaign.exchange_console.count;
                }).AddTo(this);
            });
        }
    }
}
