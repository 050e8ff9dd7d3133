/*
 * Derives from IEventSystemHandler so event-system execution can find implementers of OnReceive.
 */
using UnityEngine.EventSystems;

namespace UnityGame.App.Action
{
    /// <summary>
    /// SendEventで受け取るメッセージ
    /// </summary>
    public interface IReceiveMessage : IEventSystemHandler
    {
        void OnReceive();
    }
}
