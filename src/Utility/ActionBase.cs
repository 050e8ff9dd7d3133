/*
 * A MonoBehaviour base that calls whatever delegate a subclass stores in _Update once each frame.
 * It can also defer an action to the next frame by starting a coroutine.
 */
namespace UnityGame.Utility
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>
    /// 毎フレーム_Updateを実行する
    /// </summary>
    public class ActionBase : MonoBehaviour
    {
        protected UnityAction _Update;

        void Update()
        {
            _Update?.Invoke();
        }

        /// <summary>次のフレームで実行</summary>
        protected void NextFrameAction(UnityAction action)
        {
            StartCoroutine(NextFrame(action));
        }

        private IEnumerator NextFrame(UnityAction action)
        {
            yield return null;
            action();
        }
    }
}
