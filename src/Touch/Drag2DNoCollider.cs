/*
 * Reports a mouse drag anywhere on screen, with no collider check, as start, per-frame and end
 * world positions. A press emits the start, a release emits the end, and the bottom loop emits
 * positions on held frames between them, resubscribing after each end. The full Vector3 from
 * ScreenToWorldPoint is emitted, so z is not flattened.
 */
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;


namespace UnityGame.Touch
{
	/// <summary>
	/// ドラッグ(Collider不要)
	/// </summary>
	public class Drag2DNoCollider : MonoBehaviour, IObservableDragStart, IObservableDrag, IObservableDragEnd
	{

		Subject<Vector3> _StreamDragStart = new Subject<Vector3>();
		Subject<Vector3> _StreamDrag = new Subject<Vector3>();
		Subject<Vector3> _StreamDragEnd = new Subject<Vector3>();

		void Start()
		{
			// Set only by a press and cleared by a release, so a release that has no matching
			// press is ignored.
			var on = false;

			var dragStartStream = this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonDown(0))
				.Do(_ => { on = true; })
				.Do(_ => _StreamDragStart.OnNext(Camera.main.ScreenToWorldPoint(Input.mousePosition)));

			var dragEndStream = this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonUp(0))
				.Where(_ => on)
				.Do(_ => _StreamDragEnd.OnNext(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
				.Do(__ => on = false)
				.Select(_ => true);

			this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButton(0))
				.SkipUntil(dragStartStream)
				.TakeUntil(dragEndStream)
				.RepeatUntilDestroy(this)
				.Subscribe(_ => _StreamDrag.OnNext(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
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
