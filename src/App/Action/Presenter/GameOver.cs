/*
 * Runs the game-over screen. Each open closes this screen and shows the Hint popup in game-over
 * mode, and that popup's close callback calls Open again. The hint button does the same without
 * changing the hint type. When _IsReviveBtn is set, the first open reveals a revive button that
 * revives the player and hides itself. Once OnStream has been requested, its property mirrors
 * whether the screen is open or closed.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Utility;
using UnityGame.Ad;
using UnityGame.App.Manager;
using UnityGame.App.Scene;
using UnityGame.Core;
using UnityGame.Core.UI;
using UnityEngine.Events;
using UnityGame.Data;
using UnityGame.App.Action.Player;
using UnityEngine.SceneManagement;

namespace UnityGame.App.Action.Presenter
{
    public class GameOver : UIBase, IObservableEx<bool>
    {
        //------------------------------------------------------------------------------
        [SerializeField] Button _BtnHint = null;
        //------------------------------------------------------------------------------
        [SerializeField] Button _BtnRevive = null;
        [SerializeField] bool _IsReviveBtn = false;
        //------------------------------------------------------------------------------
        [SerializeField] Button _BtnShare = null;
        //------------------------------------------------------------------------------
        static int _Index = 0;
        /// <summary>
        /// Static count of game-over opens, shared across instances and kept between scenes.
        /// </summary>
        public static int _ShowCount { get; private set; }
        /// <summary>
        /// Created lazily by OnStream. Until then, the open and close handlers below skip updating
        /// it.
        /// </summary>
        ReactiveProperty<bool> _StreamShow;
        //------------------------------------------------------------------------------
        void Start()
        {
            // Sets Hint._Type before showing the popup so the hint shows its game-over variant.
            OnOpen().Subscribe(_ =>
            {
                Close();
                AdRectangle.Show();
                Hint._Type = Hint.Type.GameOver;
                // ヒント
                UIManager.Instance.Show(nameof(Hint)).SetClose(() =>
                {
                    Open();
                });
                PlaySeDecide();
                _ShowCount++;
            });
            // ヒント
            _BtnHint?.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(.1f)).Subscribe(_ =>
            {
                Close();
                UIManager.Instance.Show(nameof(Hint)).SetClose(() =>
                {
                    Open();
                });
                PlaySeDecide();
            });
            // 復活
            OnOpen().Where(_ => _IsReviveBtn).Take(1).Subscribe(_ => _BtnRevive.gameObject.SetActive(true));
            // The Where filter means nothing happens unless the revive option is enabled, even if
            // the button is visible.
            _BtnRevive?.OnClickAsObservable().Where(_ => _IsReviveBtn).ThrottleFirst(System.TimeSpan.FromSeconds(.1f)).Subscribe(_ =>
            {
                Close();
                PlaySeDecide();
                // Looks for a Player under this object's grandparent. The null-conditionals make
                // the call a no-op when there is no parent chain or no player.
                transform.parent?.parent?.GetComponentInChildren<Player.Player>()?.Revive();
                _BtnRevive.gameObject.SetActive(false);
                AdRectangle.Hide();
            });
            // シェア
            _BtnShare?.gameObject.SetActive(false);
            // Open sets the property to true and close sets it to false, so subscribers only see a
            // change when the state actually flips.
            OnOpen().Where(_ => _StreamShow != null).Subscribe(_ => { _StreamShow.Value = true; });
            OnClose().Where(_ => _StreamShow != null).Subscribe(_ => { _StreamShow.Value = false; });
        }
        /// <summary>
        /// Calling this is what starts the open and closed tracking.
        /// </summary>
        IObservable<bool> IObservableEx<bool>.OnStream() => _StreamShow ?? (_StreamShow = new ReactiveProperty<bool>());
    }
}
