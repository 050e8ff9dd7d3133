/*
 * Requests popups by name. Show publishes the name and its parameters on StreamPopup and returns
 * the parameters for chaining; the subscribers decide how and whether the popup appears.
 */
using UniRx;
using UnityGame.Utility;

namespace UnityGame.Core.UI
{
    /// <summary>
    /// Hierarchy内に１つ配置. UIのPopupを管理する.
    /// Dependent: UIManager.
    /// </summary>
    ///-------------------------------------------------------------------------------
    public abstract class PopupSystem : Singleton<PopupSystem>
    {
        /// <summary>
        /// A plain Subject, so a subscriber added after a Show call never sees that request.
        /// </summary>
        public Subject<Param2<string, PopupParam>> StreamPopup { get; } = new Subject<Param2<string, PopupParam>>();
        ///-------------------------------------------------------------------------------
        public PopupParam Show(string name, PopupParam param = null)
        {
            // A null argument gets a new empty PopupParam, so subscribers never receive null.
            param = param ?? new PopupParam();
            StreamPopup.OnNext(new Param2<string, PopupParam>(name, param));
            // Callbacks chained onto the return value are attached after OnNext has already run.
            // Subscribers must keep the parameters and call them later, not right away.
            return param;
        }
    }
}
