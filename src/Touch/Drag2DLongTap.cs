/*
 * Reports a drag that begins only after the pointer has been held on this object's 2D collider for
 * _ThresholdSenconds. A press on the object records time, a per-frame check turns a long enough
 * hold into a drag start, and a release ends it. The streams share time and isDrag: a time of 0
 * means no hold is pending, and isDrag limits start and end to once per hold.
 */
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace UnityGame.Touch
{
    /// <summary>
    /// ドラッグ(Collider必須)
    /// </summary>
    public class Drag2DLongTap : MonoBehaviour, IObservableDragStart, IObservableDrag, IObservableDragEnd
    {
        Subject<Vector3> _StreamDragStart = new Subject<Vector3>();
        Subject<Vector3> _StreamDrag = new Subject<Vector3>();
        Subject<Vector3> _StreamDragEnd = new Subject<Vector3>();
        [SerializeField]
        float _ThresholdSenconds = 1;

        void Start()
        {
            //タッチカウント開始
            var time = 0f;
            var isDrag = false;
            this.UpdateAsObservable()
            .Where(_ => Input.GetMouseButtonDown(0))
            .Select(_ =>
            {
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The layer mask limits the ray to colliders on this object's own layer.
                var hit = Physics2D.Raycast(ray.origin, ray.direction, float.MaxValue, 1 << gameObject.layer);
                return hit;
            })
            .Where(hit => hit.collider?.gameObject == gameObject)
            .Select(_ => (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition))
            .Subscribe(_ => { time = Time.time; isDrag = false; });

            //時間カウント発動
            var dragStartStream = this.UpdateAsObservable()
            .Where(_ => time > 0)
            .Where(_ => Input.GetMouseButton(0))
            .Select(_ =>
            {
                // Runs every frame while a hold is pending and the button is down. With the
                // default threshold of 1, a press at Time.time 5.0 emits the start on the first
                // frame at or after 6.0, and later frames emit nothing new because isDrag is
                // already true.
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                var hit = Physics2D.Raycast(ray.origin, ray.direction, float.MaxValue, 1 << gameObject.layer);
                return hit;
            })
            .Where(hit =>
            {
                if (hit.collider?.gameObject == gameObject)
                {
                    return true;
                }
                else
                {
                    // The pointer has left the object, so the pending hold is cancelled, and the
                    // time > 0 checks then stop this stream and make dragEndStream ignore the
                    // release.
                    time = 0;
                    return false;
                }
            })
            .Where(_ => Time.time - time >= _ThresholdSenconds)
            .Do(_ => { if (!isDrag) { isDrag = true; _StreamDragStart.OnNext((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition)); } });

                var dragEndStream = this.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonUp(0))
                .Where(_ => time > 0)
                .Select(_ => (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition))
                .Do(pos => { if (isDrag) { _StreamDragEnd.OnNext(pos); } })
                .Do(__ => time = 0)
                .Do(__ => isDrag = false)
                .Select(_ => true);

            // There is no button filter here, so positions are emitted every frame from the drag
            // start until dragEndStream fires.
            this.UpdateAsObservable()
            .SkipUntil(dragStartStream)
            .TakeUntil(dragEndStream)
            .RepeatUntilDestroy(this)
            .Select(d => (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition))
            .Subscribe(pos => _StreamDrag.OnNext(pos))
            .AddTo(gameObject);
        }

        /// <summary>
        /// ドラッグ開始ストリーム
        /// </summary>
        public IObservable<Vector3> OnDragStart()
        {
            return _StreamDragStart;
        }

        /// <summary>
        /// ドラッグストリーム
        /// </summary>
        public IObservable<Vector3> OnDrag()
        {
            return _StreamDrag;
        }

        /// <summary>
        /// ドラッグ終了ストリーム
        /// </summary>
        public IObservable<Vector3> OnDragEnd()
        {
            return _StreamDragEnd;
        }
    }
}
