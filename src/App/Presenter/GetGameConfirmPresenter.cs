using UnityGame.Core.UI;

namespace UnityGame.App.Presenter
{
    /// <summary>
    /// ゲーム機応募の確認
    /// ButtonDecide / ButtonCancel は UIBase がパラメータのコールバックを呼ぶ
    /// </summary>
    public class GetGameConfirmPresenter : UIBase
    {
    }
}
