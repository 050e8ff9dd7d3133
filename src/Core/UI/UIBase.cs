/*
 * Base component for a UI panel that fades a child named "Root" in and out through its
 * CanvasGroup. A panel opens either by a direct call or when PopupSystem publishes a request whose
 * Param0 equals the concrete type name. Awake finds the root, subscribes to popup requests and
 * wires the optional close, decide and cancel buttons. Open and Close publish Pre and Post events
 * on a private subject, which subclasses observe through the protected observable methods, and
 * they forward callbacks to the current PopupParam. Decide and cancel play their own sound and
 * then close without the close sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System;
using UniRx;
using UniRx.Triggers;
using UnityGame.Core;
using UnityGame.Utility;

namespace UnityGame.Core.UI
{
    public class UIBase : MonoBehaviour
    {
        protected GameObject _UI;
        protected CanvasGroup _CanvasGroup;
        /// <summary>
        /// Reference resolution of the nearest CanvasScaler; stays zero when none is found.
        /// </summary>
        protected Vector2 _CanvasSize;
        protected PopupParam _PopupParam;
        /// <summary>
        /// Set by OnDecide and OnCancel so that the Close they call skips PlaySeClose; Open and
        /// Close clear it again.
        /// </summary>
        bool _IsIgnoreCloseSe = false;
        /// <summary>
        /// Static, so any panel's running fade blocks button clicks on every UIBase at once.
        /// </summary>
        static bool _IsTransition = false;
        public virtual bool IsEnableBg
        {
            get
            {
                return true;
            }
        }
        public virtual bool IsBgMask
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Fade duration in seconds, used by both OpenAnim and CloseAnim.
        /// </summary>
        protected virtual float AnimSec { get; set; } = 0.3f;
        /// <summary>
        /// Changes at the start of Open and Close, before the fade, so it holds the target state
        /// during a transition.
        /// </summary>
        public bool IsShow { get; set; } = false;
        public int SiblingIndex
        {
            get
            {
                return transform.GetSiblingIndex();
            }
        }
        public static bool IsTransition
        {
            get
            {
                return _IsTransition;
            }
        }

        protected enum OpenCloseType
        {
            PreOpen,
            PostOpen,
            PreClose,
            PostClose,
            Decide,
            Cancel
        }

        Subject<OpenCloseType> _StreamOpenClose = new Subject<OpenCloseType>();
        protected virtual void Awake()
        {
            // The root is this object when its name equals the concrete class name, otherwise a
            // child of that name; Awake needs one of them to exist.
            GameObject root = gameObject.name.Equals(GetType().Name) ? gameObject : transform.Find(GetType().Name)?.gameObject;
            this._UI = root.FindEx("Root");
            this._CanvasGroup = this._UI.GetComponent<CanvasGroup>();
            var scaler = root.GetComponent<CanvasScaler>();
            // Falls back to a scaler on a parent canvas.
            scaler = scaler == null ? root.GetComponentInParent<CanvasScaler>() : scaler;
            if (scaler)
            {
                _CanvasSize = scaler.referenceResolution;
            }

            // Popupからの表示用処理
            PopupSystem.Instance
                .StreamPopup
                .Where(_ => gameObject.activeInHierarchy)
                .Where(d => d.Param0.Equals(GetType().Name))
                .Select(d => d.Param1)
                .Subscribe(d =>
                {
                    // The request parameter is stored before Open so that the open, decide, cancel
                    // and close callbacks all reach it; only active panels react to requests.
                    _PopupParam = d;
                    _PopupParam.UIBase = this;
                    Open();
                })
                .AddTo(this);

            // ButtonClose
            var button_close = _UI.FindObject("ButtonClose");
            // Each button is optional; a missing object or missing Button component just leaves
            // that action unwired.
            if (button_close != null)
            {
                var button_close_button = button_close.GetComponent<Button>();
                if (button_close_button != null)
                {
                    button_close_button.OnClickAsObservable()
                        .Where(_ => IsShow)
                        .Where(_ => !_IsTransition)
                        .Subscribe(_ =>
                        {
                            Close();
                        });
                }
            }

            // ButtonDecide
            var button_decide = _UI.FindObject("ButtonDecide");
            if (button_decide != null)
            {
                var button_decide_button = button_decide.GetComponent<Button>();
                if (button_decide_button != null)
                {
                    button_decide_button.OnClickAsObservable()
                        .Where(_ => IsShow)
                        .Where(_ => !_IsTransition)
                        .Subscribe(_ =>
                        {
                            OnDecide();
                        });
                }
            }

            // ButtonCancel
            var button_cancel = _UI.FindObject("ButtonCancel");
            // These early returns end Awake, so code added below would not run on panels without a
            // cancel button.
            if (button_cancel == null) { return; }
            var button_cancel_button = button_cancel.GetComponent<Button>();
            if (button_cancel_button == null) { return; }
            button_cancel_button.OnClickAsObservable()
                .Where(_ => IsShow)
                .Where(_ => !_IsTransition)
                .Subscribe(_ =>
                {
                    OnCancel();
                });
        }

        public void Open()
        {
            _StreamOpenClose.OnNext(OpenCloseType.PreOpen);
            IsShow = true;
            _UI.SetActive(true);
            _IsIgnoreCloseSe = false; // Closeが開くタイミングが被ると、SE停止されるので
            // CallOpen runs only when the fade ends, or at once without a CanvasGroup, so PostOpen
            // is published before CallOpen when fading.
            OpenAnim(() =>
            {
                _PopupParam?.CallOpen();
            });
            PlaySeOpen();
            _StreamOpenClose.OnNext(OpenCloseType.PostOpen);
        }

        public void Close()
        {
            _StreamOpenClose.OnNext(OpenCloseType.PreClose);
            IsShow = false;
            CloseAnim(() =>
            {
                if (IsShow) return; // 閉じる途中で開き直された
                _UI.SetActive(false);
                _PopupParam?.CallClose();
                if (!IsShow) _PopupParam = null; // CallCloseで開き直された時は新しいParamを残す
            });
            if (!_IsIgnoreCloseSe)
            {
                PlaySeClose();
            }
            // The suppression covers only this one close.
            _IsIgnoreCloseSe = false;
            _StreamOpenClose.OnNext(OpenCloseType.PostClose);
        }

        public virtual void OnDecide()
        {
            _StreamOpenClose.OnNext(OpenCloseType.Decide);
            // Order on decide: Decide event, CallDecide, decide sound, PreClose, PostClose, then
            // CallClose after the fade ends.
            _PopupParam?.CallDecide();
            PlaySeDecide();
            _IsIgnoreCloseSe = true;
            Close();
        }

        public virtual void OnCancel()
        {
            _StreamOpenClose.OnNext(OpenCloseType.Cancel);
            _PopupParam?.CallCancel();
            PlaySeCancel();
            _IsIgnoreCloseSe = true;
            Close();
        }

        /// <summary>
        /// Forces alpha to 0 first, so every open fades in fully; the callback runs before
        /// _IsTransition is cleared.
        /// </summary>
        protected virtual void OpenAnim(UnityAction cb)
        {
            if (_CanvasGroup != null)
            {
                _CanvasGroup.alpha = 0f;
                _IsTransition = true;
                LeanTween.alphaCanvas(_CanvasGroup, 1f, AnimSec)
                    .setOnComplete(() =>
                {
                    cb?.Invoke();
                    _IsTransition = false;
                });
            }
            else
            {
                cb?.Invoke();
            }
        }

        /// <summary>
        /// Fades from whatever alpha the panel has now, so a close during an opening fade continues
        /// from the partial alpha.
        /// </summary>
        protected virtual void CloseAnim(UnityAction cb)
        {
            if (_CanvasGroup != null)
            {
                _IsTransition = true;
                LeanTween.alphaCanvas(_CanvasGroup, 0f, AnimSec)
                    .setOnComplete(() =>
                {
                    // Pins alpha to exactly 0 once the tween completes.
                    _CanvasGroup.alpha = 0f;
                    cb?.Invoke();
                    _IsTransition = false;
                });
            }
            else
            {
                cb.Invoke();
            }
        }

        /// <summary>
        /// Empty hook; subclasses override it to play an opening sound.
        /// </summary>
        protected virtual void PlaySeOpen()
        {
        }

        protected virtual void PlaySeClose()
        {
        }

        protected virtual void PlaySeDecide()
        {
            // Plays sound index 0, and is skipped when no SoundSystem instance exists.
            SoundSystem.Instance?.PlaySe(0);
        }

        protected virtual void PlaySeCancel()
        {
            SoundSystem.Instance?.PlaySe(1);
        }

        /// <summary>
        /// PostOpen and PostClose are published once the fade has started, not after it finishes.
        /// </summary>
        protected IObservable<OpenCloseType> OnOpen()
        {
            return _StreamOpenClose.Where(x => x == OpenCloseType.PostOpen);
        }

        protected IObservable<OpenCloseType> OnPreOpen()
        {
            return _StreamOpenClose.Where(x => x == OpenCloseType.PreOpen);
        }

        protected IObservable<OpenCloseType> OnClose()
        {
            return _StreamOpenClose.Where(x => x == OpenCloseType.PostClose);
        }

        protected IObservable<OpenCloseType> OnPreClose()
        {
            return _StreamOpenClose.Where(x => x == OpenCloseType.PreClose);
        }

        protected IObservable<OpenCloseType> OnDecideObservable()
        {
            return _StreamOpenClose.Where(x => x == OpenCloseType.Decide);
        }

        protected IObservable<OpenCloseType> OnCancelObservable()
        {
            return _StreamOpenClose.Where(x => x == OpenCloseType.Cancel);
        }
    }
}
