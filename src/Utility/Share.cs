/*
 * Builds localized share texts for a game result or a collected item and hands them to Twitter
 * from ShareBase.
 */
namespace UnityGame.Utility
{
    using System.Text;
    using UnityEngine;
    using UnityGame.Core;

    public class Share : ShareBase
    {
        /// <summary>
        /// シェア2
        /// </summary>
        public void GameClear(int no)
        {
            // Layout: result text with {n} replaced by no, then a space and the tag on the same
            // line, the URL on its own line, then the video text.
            StringBuilder str = new StringBuilder();
            str.Append(TextData.Get("ShareClear").Replace("{n}", string.Format("{0}", no)));
            str.Append(" ");
            str.AppendLine(TextData.Get("ShareTag"));
            str.AppendLine(TextData.Get("ShareUrl"));
            str.Append(TextData.Get("ShareVideo"));
            Twitter(str.ToString());
        }

        public void GameOver(int no)
        {
            StringBuilder str = new StringBuilder();
            str.Append(TextData.Get("ShareDead").Replace("{n}", string.Format("{0}", no)));
            str.Append(" ");
            str.AppendLine(TextData.Get("ShareTag"));
            str.AppendLine(TextData.Get("ShareUrl"));
            str.Append(TextData.Get("ShareVideo"));
            Twitter(str.ToString());
        }

        public void Goods(Sprite sprite, bool isGot)
        {
            StringBuilder str = new StringBuilder();
            // isGot true picks ShareGacha1, otherwise ShareGacha2; no video text is appended here.
            str.Append(TextData.Get(isGot == true ? "ShareGacha1" : "ShareGacha2"));
            str.Append(" ");
            str.AppendLine(TextData.Get("ShareTag"));
            str.Append(TextData.Get("ShareUrl"));

            // The text is posted only in the callback, once CreateShareImage has made the image
            // from the sprite.
            CreateShareImage(sprite, () =>
            {
                Twitter(str.ToString(), true);
            });
        }
    }
}
