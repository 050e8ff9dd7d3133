/*
 * Changes scene when the button on the same object is clicked. Clicks are throttled to one per 0.1
 * s, the decide sound plays first, and then the scene manager switches to the inspector-set scene
 * name using the single flag.
 */
using UniRx;
using System;
using UnityGame.Core;
using UnityGame.App.Manager;
using UnityGame.Core.UI;
using UnityEngine;
using UnityEngine.UI;
using SceneManager=UnityGame.App.Manager.SceneManager;

namespace UnityGame.App.Scene
{
    /// <summary>
    /// ボタン押下でシーン変更を行う
    /// </summary>
    public class Changer : MonoBehaviour
    {
        [SerializeField]
        private string _Name = "";
        [SerializeField]
        private bool _IsSingle;

        /// <summary>
        /// Subscriptions are added to this container rather than to the object itself, so they last
        /// until the container is disposed.
        /// </summary>
        public CompositeDisposable _Disposable { get; private set; } = new CompositeDisposable();

        private void Start()
        {
            this.gameObject.GetButton().OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(0.1f))
                .Do(_ => {
                    App.Manager.SoundManager.Instance?.PlaySe(App.Manager.SoundManager.Se.Decide);
                }).Subscribe(_ => SceneManager.Instance.Change(_Name, _IsSingle)).AddTo(_Disposable);
        }
    }
}
