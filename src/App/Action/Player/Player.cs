/*
 * Stores where the player starts and puts it back there on revive.
 */
using UnityEngine;

namespace UnityGame.App.Action.Player
{
    /// <summary>
    /// プレイヤー
    /// </summary>
    public class Player : MonoBehaviour
    {
        /// <summary>
        /// This is a local position, so Revive returns to the same spot relative to the parent.
        /// </summary>
        private Vector3 _StartPosition;

        void Awake()
        {
            _StartPosition = transform.localPosition;
        }

        /// <summary>
        /// 復活: 開始位置に戻る
        /// </summary>
        public void Revive()
        {
            transform.localPosition = _StartPosition;
        }
    }
}
