/*
 * Schedules a local notification with a localized message when the app goes to the background, and
 * cancels it at start and when the app returns to the foreground.
 */
using UnityEngine;
using UnityGame.App.Manager;
using UnityGame.Core;
using UnityGame.Utility;

namespace UnityGame.Utility
{
    /// <summary>
    /// ローカル通知
    /// </summary>
    public class LocalNotificationController : MonoBehaviour
    {
        /// <summary>通知ID</summary>
        private const int LocalNotificationNo = 1;

        /// <summary>通知メッセージコード</summary>
        [SerializeField] string _MessageId = "LocalNotification";

        void Start()
        {
            Plugins.CancelLocalNotification(LocalNotificationNo);
        }

        /// <summary>
        /// バックグラウンド遷移時処理
        /// </summary>
        public void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                // The title is the product name, and the message comes from TextData under
                // _MessageId, which adds the language suffix.
                string message = TextData.Get(_MessageId);
                Plugins.SendLocalNotification(0, LocalNotificationNo, Application.productName, message, 1);
            }
            else
            {
                Plugins.CancelLocalNotification(LocalNotificationNo);
            }
        }
    }
}
