/*
 * Restarts the current stage when the attached button is clicked. It finds the object tagged Stage
 * once at start. On each click, throttled to one per 0.1 s, it resets the time scale, reports a
 * retry event with the stage's level type and number, plays the decide sound, and reloads the
 * scene one frame later through a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;
using UnityGame.App.Scene;
using SceneManager=UnityGame.App.Manager.SceneManager;

namespace UnityGame.App.Action
{
    public class SceneReload : MonoBehaviour
    {
        public CompositeDisposable _Disposable { get; private set; } = new CompositeDisposable();

        private void Start()
        {
            //============================================================
            // システム側からステージ情報を取得する
            Stage stage = GameObject.FindWithTag("Stage").GetComponent<Stage>();

            //============================================================
            // ボタンがクリックされたとき
            this.GetComponent<Button>().OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(0.1f))
                .Do(_ => {
                    // Sets the time scale back to normal speed before the reload.
                    Time.timeScale = 1.0f;
                    Analytics.Adbrix.Retention( Analytics.Adbrix.Type.Retry, stage.LevelType, stage.LevelNo);
                    this.StartCoroutine(WaitLoadScene());
                    App.Manager.SoundManager.Instance?.PlaySe(App.Manager.SoundManager.Se.Decide);
                }).Subscribe(_ => { }).AddTo(_Disposable);
        }

        private IEnumerator WaitLoadScene()
        {
            // StartCoroutine runs up to this yield at once, so the reload happens a frame later,
            // after the sound effect call below has run.
            yield return null;
            SceneManager.Instance?.Reload();
        }
    }
}
