/*
 * Opens the game-console form in the external browser and turns deep links and the return of focus
 * into callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnityGame.App.Network
{
    /// <summary>
    /// Webページ表示
    /// フォームは送信後 "sent" を含むディープリンクでアプリに戻る
    /// </summary>
    public static class Webview
    {
        static string FormUrl
        {
            // The environment variable wins; otherwise a local default address is used.
            get { return Environment.GetEnvironmentVariable("GAME_CONSOLE_FORM_URL") ?? "http://localhost/game-console-form"; }
        }

        /// <summary>ゲーム機応募フォームを開く</summary>
        public static void ShowGameConsoleForm(UnityAction onSent, UnityAction onClosed)
        {
            Action<string> sent = url =>
            {
                if (url.Contains("sent")) onSent?.Invoke();
            };
            // Declared first so the lambda can refer to itself when it unsubscribes.
            Action<bool> focus = null;
            focus = hasFocus =>
            {
                // The first focus gain after opening removes both handlers and reports the close.
                // Until then, each deep link containing "sent" calls onSent.
                if (!hasFocus) return;
                Application.deepLinkActivated -= sent;
                Application.focusChanged -= focus;
                onClosed?.Invoke();
            };
            Application.deepLinkActivated += sent;
            Application.focusChanged += focus;
            Application.OpenURL(FormUrl);
        }
    }
}
