/*
 * Scene base class whose Init runs from Awake, so subclass setup happens before any Start.
 */
using UnityEngine;
using UnityGame.App.Manager;

namespace UnityGame.App.Scene
{
    /// <summary>
    /// シーンの基底クラス (Start前にInit)
    /// </summary>
    public class Base : MonoBehaviour
    {
        void Awake()
        {
            Init();
        }

        protected virtual void Init()
        {
        }

        /// <summary>決定音</summary>
        protected void PlaySe()
        {
            // Plays nothing when no SoundManager exists.
            SoundManager.Instance?.PlaySe(SoundManager.Se.Decide);
        }
    }
}
