/*
 * Gacha menu with single-pull and ten-pull buttons that reports the chosen count on the stream
 * returned by IObservableEx<int>.OnStream. Presses while the menu is hidden are ignored. On a
 * first visit it emits 0 and closes. Otherwise it emits the count and closes when enough gold
 * tickets are held, or shows TicketErrorPresenter when they are not.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityGame.App.Manager;
using UnityGame.App.Network.Api;
using UnityGame.Core.UI;
using UnityGame.Utility;

namespace UnityGame.App.Gacha
{
    public class GachaMenuPresenter : UIBase, IObservableEx<int>
    {
        [SerializeField] private Button _BtnGacha1 = null;
        [SerializeField] private Button _BtnGacha10 = null;

        /// <summary>
        /// Created lazily by OnStream; until then the null-conditional calls skip emitting.
        /// </summary>
        private Subject<int> _Stream;

        void Start()
        {
            UnityAction<int> startGacha = times => {
                if(!IsShow)
                {
                    return;
                }
                SoundManager.Instance.PlaySe(SoundManager.Se.Decide);
                // A first visit sends 0 whatever button was pressed, and the ticket count is not
                // checked.
                if(!SaveManager.Instance.Gacha.IsGachaVisited)
                {
                    _Stream?.OnNext(0);
                    Close();
                }
                else if(SaveManager.Instance.Gacha.TicketGold >= times)
                {
                    _Stream?.OnNext(times);
                    Close();
                }
                else
                {
                    UIManager.Instance.Show(typeof(TicketErrorPresenter).Name);
                }
            };
            _BtnGacha1
            .OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.1f))
            .Subscribe(_ => {
                startGacha(1);
            });
            _BtnGacha10
            .OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.1f))
            .Subscribe(_ => {
                startGacha(10);
            });
            OnOpen()
            .Subscribe(_ => {
                PlaySeDecide();
            });
            OnClose()
            .Subscribe(_ => {
                PlaySeDecide();
            });
        }

        IObservable<int> IObservableEx<int>.OnStream()
        {
            return _Stream ?? (_Stream = new Subject<int>());
        }
    }
}
