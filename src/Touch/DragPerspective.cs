/*
 * Reports a mouse drag for a 3D view as start, per-frame and end world positions, with no collider
 * check. Each screen position gets z = _CameraDistance before ScreenToWorldPoint, so the point
 * lies that far in front of the main camera. The on flag and the SkipUntil, TakeUntil and
 * RepeatUntilDestroy loop work as in the 2D drag components.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace UnityGame.Touch
{
	/// <summary>
	/// ドラッグ(３D用)
	/// </summary>
	public class DragPerspective : MonoBehaviour, IObservableDragStart, IObservableDrag, IObservableDragEnd
	{
		Subject<Vector3> _StreamDragStart = new Subject<Vector3>();
		Subject<Vector3> _StreamDrag = new Subject<Vector3>();
		Subject<Vector3> _StreamDragEnd = new Subject<Vector3>();

		/// <summary>
		/// Depth used for every converted point. With a perspective camera, a larger value places
		/// the same screen point farther out and spreads drag movement over more world units.
		/// </summary>
		[SerializeField]
		float _CameraDistance = 10.0f;

		void Start()
		{
			var on = false;

			var dragStartStream = this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonDown(0))
				.Do(_ => { on = true; })
				.Select(_ => new Vector3(Input.mousePosition.x, Input.mousePosition.y, _CameraDistance))
				.Do(x => _StreamDragStart.OnNext(Camera.main.ScreenToWorldPoint(x)));

			var dragEndStream = this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonUp(0))
				.Where(_ => on)
				.Select(_ => new Vector3(Input.mousePosition.x, Input.mousePosition.y, _CameraDistance))
				.Do(x => _StreamDragEnd.OnNext(Camera.main.ScreenToWorldPoint(x)))
				.Do(__ => on = false)
				.Select(_ => true);

			this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButton(0))
				.SkipUntil(dragStartStream)
				.TakeUntil(dragEndStream)
				.RepeatUntilDestroy(this)
				.Select(_ => new Vector3(Input.mousePosition.x, Input.mousePosition.y, _CameraDistance))
				.Subscribe(x => _StreamDrag.OnNext(Camera.main.ScreenToWorldPoint(x)))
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
