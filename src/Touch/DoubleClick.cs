/*
 * Detects double clicks of the left mouse button, separately for press and release, and publishes
 * the cursor position on two subjects. Each stream keeps only frames with a button event, measures
 * the seconds since the previous event and slides a window over the last two gaps. It fires when
 * the earlier gap exceeds IntervalSec and the latest is within it.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace UnityGame.Touch
{
    public class DoubleClick : MonoBehaviour, UnityGame.Touch.IObservableDoubleClickDown, UnityGame.Touch.IObservableDoubleClickUp
    {
        /// <summary>
        /// Threshold in seconds shared by both streams.
        /// </summary>
        private const float IntervalSec = 0.3f;

        Subject<Vector3> _StreamDoubleClickDown = new Subject<Vector3>();
        Subject<Vector3> _StreamDoubleClickUp = new Subject<Vector3>();

        void Start()
        {
            // Example: presses at 0, 1.0, 1.2 and 1.35 s give gaps 1.0, 0.2 and 0.15; the window
            // [1.0, 0.2] fires, while [0.2, 0.15] does not, so a third quick click never fires
            // again.
            gameObject.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonDown(0))
                .TimeInterval()
                .Select(t => t.Interval.TotalSeconds)
                .Buffer(2, 1)
                .Where(list => list.Count > 0 && list[0] > IntervalSec)
                .Where(list => list.Count > 1 && list[1] <= IntervalSec)
                .Subscribe(_ =>
                {
                    // The position is read in the frame of the second click.
                    _StreamDoubleClickDown.OnNext(Input.mousePosition);
                })
                .AddTo(gameObject);

            gameObject.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonUp(0))
                .TimeInterval()
                .Select(t => t.Interval.TotalSeconds)
                .Buffer(2, 1)
                .Where(list => list.Count > 0 && list[0] > IntervalSec)
                .Where(list => list.Count > 1 && list[1] <= IntervalSec)
                .Subscribe(_ =>
                {
                    _StreamDoubleClickUp.OnNext(Input.mousePosition);
                })
                .AddTo(gameObject);
        }

        public IObservable<Vector3> OnDoubleClickDown()
        {
            return _StreamDoubleClickDown;
        }

        public IObservable<Vector3> OnDoubleClickUp()
        {
            return _StreamDoubleClickUp;
        }
    }
}
