/*
 * Bounces a UI element by swapping the per-frame _Update delegate between states. It runs an
 * initial delay, then a jump toward _Dir by _MoveDist, then a fall back to the base position,
 * repeated _Loop times, then a wait before the next round. With _IsWaitReceive set, it stays idle
 * until OnReceive restarts it and goes idle again after its rounds instead of waiting. Each move
 * from the delay or wait state into a jump also sends an event to every object in _ReceiveObj.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;
using UnityGame.App.Action;

namespace UnityGame.App.Gacha
{
    public class EventGachaTextAnim : MonoBehaviour, IReceiveMessage
    {
        [SerializeField] private Vector2 _Dir = Vector2.zero;
        [SerializeField] private float _WaitSec = 2f;
        [SerializeField] private float _JumpSec = 0.2f;
        [SerializeField] private float _FallSec = 0.4f;
        [SerializeField] private float _MoveDist = 10f;
        [SerializeField] private int _Loop = 1;
        [SerializeField] private float _DelaySec = 0f;
        [SerializeField] private bool _IsWaitReceive = false;
        [SerializeField] private GameObject[] _ReceiveObj = null;

        /// <summary>
        /// The current state handler; it starts as a no-op, and Start swaps in UpdateDelay unless
        /// the component waits for a message.
        /// </summary>
        UnityAction _Update = Utility.Utility.Nothing;

        RectTransform _Rect;
        Vector2 _BasePos;
        float _Timer;
        int _LoopCount;

        void Awake()
        {
            _Rect = GetComponent<RectTransform>();
        }

        void Start()
        {
            // Captured once here, and every jump and fall is measured from this position.
            _BasePos = _Rect.anchoredPosition;
            if(!_IsWaitReceive)
            {
                _Update = UpdateDelay;
            }
            this.UpdateAsObservable()
            .Subscribe(_ => {
                _Update();
            });
        }

        private void SendEvent()
        {
            if(_ReceiveObj != null && _ReceiveObj.Length > 0)
            {
                foreach(var item in _ReceiveObj)
                {
                    item.SendEvent();
                }
            }
        }

        private void UpdateDelay()
        {
            _Timer += Time.deltaTime;
            // The delay runs only at start or after OnReceive; later rounds go through UpdateWait
            // instead.
            if(_Timer >= _DelaySec)
            {
                _Timer = 0f;
                _Update = UpdateJump;
                SendEvent();
            }
        }

        private void UpdateJump()
        {
            float time = _JumpSec;
            // Clamping to the duration makes the last frame land exactly on the end point; with
            // _JumpSec 0.2 and 0.15 s elapsed, the element is 75% of the way out.
            _Timer = Mathf.Min(_Timer + Time.deltaTime, time);
            // Because _Dir is normalized, only its direction matters, and a zero _Dir gives no
            // movement.
            _Rect.anchoredPosition = Vector2.Lerp(_BasePos, _BasePos + _Dir.normalized * _MoveDist, _Timer / time);
            if(_Timer >= time)
            {
                _Timer = 0f;
                _Update = UpdateFall;
            }
        }

        private void UpdateFall()
        {
            float time = _FallSec;
            _Timer = Mathf.Min(_Timer + Time.deltaTime, time);
            _Rect.anchoredPosition = Vector2.Lerp(_BasePos + _Dir.normalized * _MoveDist, _BasePos, _Timer / time);
            if(_Timer >= time)
            {
                _Timer = 0f;
                _LoopCount++;
                // The check comes after the increment, so a _Loop of 1 or less still gives one
                // bounce per round.
                if(_LoopCount >= _Loop)
                {
                    _LoopCount = 0;
                    if(_IsWaitReceive)
                    {
                        _Update = Utility.Utility.Nothing;
                    }
                    else
                    {
                        // Without waiting for a message, the element pauses for _WaitSec and then
                        // jumps again, sending the event again.
                        _Update = UpdateWait;
                    }
                }
                else
                {
                    _Update = UpdateJump;
                }
            }
        }

        private void UpdateWait()
        {
            float time = _WaitSec;
            _Timer = Mathf.Min(_Timer + Time.deltaTime, time);
            if(_Timer >= time)
            {
                _Timer = 0f;
                _Update = UpdateJump;
                SendEvent();
            }
        }

        void IReceiveMessage.OnReceive()
        {
            // Restarts from the delay step with a fresh timer and round count, even in the middle of an animation.
            _Timer = 0f;
            _LoopCount = 0;
            _Update = UpdateDelay;
        }
    }
}
