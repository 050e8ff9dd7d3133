/*
 * Fills one day's cell in the login bonus list. Set writes the day number and quantity, shows the
 * done mark for every day up to the current one and animates it for the current day. It then picks
 * the goods sprite from the item code.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App.Gacha;
using UnityGame.Core;
using UnityGame.Utility;

namespace UnityGame.App.Presenter
{
    public class LoginBonusItem : MonoBehaviour
    {
        [SerializeField]
        private Text _TextTimes;
        [SerializeField]
        private Image _ImageGoods;
        [SerializeField]
        private Text _TextNum;
        [SerializeField]
        private Image _ImageDone;

        [SerializeField] private Sprite _SpriteVoiceImage;
        [SerializeField] private Sprite _SpriteMedal;
        [SerializeField] private Sprite _SpriteTicketNormal;
        [SerializeField] private Sprite _SpriteTicketGold;
        [SerializeField] private Sprite _SpriteTicketGame;

        public void Set(Network.Api.LoginBonusItem item, int current)
        {
            // D2 pads to two digits, so day 3 shows as "03".
            _TextTimes.text = string.Format("{0:D2}",item.number);
            // The padded quantity replaces the {n} placeholder in the localized text, so 5 becomes
            // "05".
            _TextNum.text = TextData.Get("LoginBonus2").Replace("{n}", string.Format("{0:D2}",item.quantity));
            // With current = 5, days 1 to 5 show the mark and day 6 onward hide it.
            _ImageDone.gameObject.SetActive(item.number <= current);

            if (item.number == current)
            {
                // The current day's mark starts at 1.5 times its size and shrinks to normal over
                // 0.5 seconds with an ease-in quint curve.
                _ImageDone.transform.localScale = Vector3.one * 1.5f;
                LeanTween.scale(_ImageDone.gameObject, Vector3.one, 0.5f).setEaseInQuint();
            }

            // The first code fragment found decides the sprite, and an unmatched code keeps the
            // current one. Voice images are also moved to Y -25.
            if (item.code.IndexOf(Define.CodeVoiceimage) >= 0)
            {
                _ImageGoods.sprite = _SpriteVoiceImage;
                _ImageGoods.transform.SetLocalPositionY(-25);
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
        }
    }
}
