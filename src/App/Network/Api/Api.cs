/*
 * Plain data holders for campaign info, one day of login bonus, and a drawn capsule item.
 */
using UnityGame.App.Gacha;

namespace UnityGame.App.Network.Api
{
    /// <summary>キャンペーン情報</summary>
    public class CampaignData
    {
        public class CampaignInfo
        {
            public string message;
        }

        public class ExchangeConsole
        {
            public int count;
        }

        public CampaignInfo campaign;
        public ExchangeConsole exchange_console;
    }

    /// <summary>ログインボーナスの1日分</summary>
    public class LoginBonusItem
    {
        public string name;
        public string code;
        public int number;
        public int quantity;
    }

    /// <summary>ガチャで出たカプセルの中身</summary>
    public class CapsuleItem
    {
        public string code;
        public Rare rare;
        /// <summary>
        /// Matches the medal code as a substring, so code must not be null. GachaPresenter uses
        /// this to count medals instead of storing them as goods.
        /// </summary>
        public bool IsMedal => code.IndexOf(Define.CodeMedal) >= 0;
    }
}
