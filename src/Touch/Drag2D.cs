/*
 * Reports a mouse drag that begins on this object's 2D collider as start, per-frame and end
 * positions. A press that hits the collider sets on and emits the start, a release while on emits
 * the end, and the bottom loop emits positions on held frames between them. Start and end are sent
 * from Do steps, so they fire only while that loop subscribes to the two streams.
 * RepeatUntilDestroy resubscribes after each end so that the next drag is caught.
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
	public class Drag2D : MonoBehaviour, IObservableDragStart, IObservableDrag, IObservableDragEnd
	{

		Subject<Vector3> _StreamDragStart = new Subject<Vector3>();
		Subject<Vector3> _StreamDrag = new Subject<Vector3>();
		Subject<Vector3> _StreamDragEnd = new Subject<Vector3>();

		void Start()
		{
			var on = false;

			var dragStartStream = this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonDown(0))
				.Select(_ =>
				{
					var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					var hit = Physics2D.Raycast(ray.origin, ray.direction);
					return hit;
				})
				.Where(hit => hit.collider?.gameObject == gameObject)
				.Do(_ => { on = true; })
				.Do(hit => _StreamDragStart.OnNext(hit.point));

			// End and drag positions are cast to Vector2, so their z is emitted as 0.
			var dragEndStream = this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonUp(0))
				.Where(_ => on)
				.Select(_ => (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition))
				.Do(pos => _StreamDragEnd.OnNext(pos))
				.Do(__ => on = false)
				.Select(_ => true);

			this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButton(0))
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
