/*
 * Popup manager for this game, built on PopupSystem. It removes duplicate instances, opens popups
 * by name, and stages the game-over, clear and review popups together with their sounds. Each
 * staged popup opens through a delayed UniRx subscription tied to the caller's lifetime.
 */
using UnityEngine;
using UniRx;

namespace UnityGame.App.Manager {

    [DisallowMultipleComponent]
    public class UIManager : UnityGame.Core.UI.PopupSystem {

        public static new UIManager Instance { get { return (UIManager) UnityGame.Core.Singleton<UnityGame.Core.UI.PopupSystem>.Instance; } }

        void Awake() {

            // Only the registered singleton survives; any other copy of this component destroys
            // its GameObject.
            if (Instance != this) {
                //Unityインスペクター上でオブジェクトを配置してある場合に存在するため破棄
                Destroy(gameObject);
                return;
            }
        }

        void Start() {
        }


        /// <summary>
        /// 開く
        /// Inspcetor連携
        /// </summary>
        public void ShowFromInspector(string nameUI) {
            this.Show(nameUI);
        }



        /// <summary>
        /// ゲームオーバー時のポップアップ
        /// </summary>
        public void ShowGameOver(MonoBehaviour parent) {
        
            //一瞬でポップアップ出たらなんでー？となるのでちょっと待つ
            UniRx.Observable.ReturnUnit().Delay(System.TimeSpan.FromSeconds(1)).Subscribe(_ => {
                this.Show(nameof(UnityGame.App.Action.Presenter.GameOver));
            }).AddTo(parent);

            // These sounds start immediately. AddTo(parent) ties the one-second popup to parent,
            // so if parent is destroyed first, the popup never opens.
            UnityGame.App.Manager.SoundManager.Instance.PlaySe(SoundManager.Se.Die);
            UnityGame.App.Manager.SoundManager.Instance.PlaySe(SoundManager.Se.VcGameover1);
        }


        /// <summary>
        /// ゲームクリア
        /// </summary>
        /// <param name="parent"></param>
        public void ShowGameClear(MonoBehaviour parent) {
            UniRx.Observable.ReturnUnit().Delay(System.TimeSpan.FromSeconds(1)).Subscribe(_ => {
                this.Show(nameof(UnityGame.App.Action.Presenter.GameClear));
            }).AddTo(parent);
       
            // Switches the BGM to the clear track using the FadeSec fade time, while the popup
            // waits one second.
            UnityGame.App.Manager.SoundManager.Instance.PlayBgm(SoundManager.Bgm.Clear, SoundManager.FadeSec);
            UnityGame.App.Manager.SoundManager.Instance.PlaySe(SoundManager.Se.VcClear1);

        }

        public void ShowReview(MonoBehaviour parent) {
            UniRx.Observable.ReturnUnit().Delay(System.TimeSpan.FromSeconds(0)).Subscribe(_ => {
                this.Show(nameof(UnityGame.App.Action.Presenter.Review));
            }).AddTo(parent);
        }

    }

} //UnityGame.App.Manager
