/*
 * Handles device features through engine calls: store and share pages open in the browser, images
 * are copied to a local folder, density comes from the screen DPI, and notifications are only
 * logged.
 */
using System;
using System.IO;
using UnityEngine;

namespace UnityGame.Core
{
    /// <summary>
    /// 端末機能の呼び出し (エンジンの持つ機能で行う)
    /// </summary>
    public static class Plugins
    {
        /// <summary>ストアのレビューページを開く</summary>
        public static void ShowReviewPage(string id)
        {
            // The store id is appended as is.
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + id);
        }

        /// <summary>Twitterへ投稿 (画像は添付できないため本文のみ)</summary>
        public static void ShareTwitter(string msg, string imagePath)
        {
            // imagePath is not used; the message is escaped for the query string.
            Application.OpenURL("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(msg));
        }

        /// <summary>画像をPicturesフォルダへ保存</summary>
        public static void SaveImage(string path)
        {
            string dir = Utility.Utility.GetPath("Pictures");
            Directory.CreateDirectory(dir);
            // Creates the folder first and overwrites any file of the same name.
            File.Copy(path, Path.Combine(dir, Path.GetFileName(path)), true);
        }

        /// <summary>
        /// Density is relative to 160 DPI, so 320 gives 2. Unity reports 0 when the DPI is unknown,
        /// which gives 1.
        /// </summary>
        public static float GetDensity() => Screen.dpi > 0f ? Screen.dpi / 160f : 1f;

        public static float GetScreenScale() => GetDensity();

        /// <summary>ローカル通知の登録</summary>
        public static void SendLocalNotification(int delay, int id, string title, string message, int badge)
        {
            Debug.Log($"LocalNotification scheduled: id={id} delay={delay} title={title} message={message} badge={badge}");
        }

        /// <summary>ローカル通知の取消</summary>
        public static void CancelLocalNotification(int id)
        {
            Debug.Log($"LocalNotification cancelled: id={id}");
        }
    }
}
