/*
 * Detects a double tap on this object's 2D collider and publishes the hit point. Start builds two
 * Update-driven pipelines: one for presses that feeds _StreamDoubleTouchDown, and one for releases
 * that feeds _StreamDoubleTouchUp. The local isTouch flag is set by the first pipeline and cleared
 * by the second, so a double release is reported only after a double press.
 */
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;


namespace UnityGame.Touch
{
	/// <summary>
	/// ダブルタッチダウン
	/// </summary>
	public class DoubleTouch2D : MonoBehaviour, IObservableDoubleTouchDown, IObservableDoubleTouchUp
	{
		Subject<Vector3> _StreamDoubleTouchDown = new Subject<Vector3>();
		Subject<Vector3> _StreamDoubleTouchUp = new Subject<Vector3>();

		private const float IntervalSec = 0.3f;
		void Start()
		{
			//ダブルタッチ検出
			var isTouch = false;
			this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonDown(0))
				.Select(_ =>
				{
					// Casts the main camera's ray into 2D physics, and only hits whose collider
					// belongs to this GameObject continue.
					var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					var hit = Physics2D.Raycast(ray.origin, ray.direction);
					return hit;
				})
				.Where(hit => hit.collider?.gameObject == gameObject)
                .TimeInterval()
				.Select(t => t.Interval.TotalSeconds)
				.Buffer(2, 1)
                .Where(list => list.Count > 0 && list[0] > IntervalSec)
                .Where(list => list.Count > 1 && list[1] <= IntervalSec)
				.Select(_ =>
				{
					// Reached only when a pair of presses passed the window test. TimeInterval and
					// Buffer(2, 1) give overlapping pairs of gaps, and a pair passes when the
					// earlier gap is over 0.3 s and the later gap is at most 0.3 s. After a pause,
					// taps at 5.0 s and 5.2 s pass, but a third tap at 5.35 s fails because its
					// earlier gap is 0.2 s, so a triple tap reports once.
					var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					var hit = Physics2D.Raycast(ray.origin, ray.direction);
					return hit;
				})
				.Where(hit => hit.collider?.gameObject == gameObject)
				.Do(_ => { isTouch = true; })
				.Subscribe(hit =>
				{
					//イベント通知
					_StreamDoubleTouchDown.OnNext(hit.point);
				})
				.AddTo(gameObject);

			//ダブルタッチアップ
			this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonUp(0))
				.Select(_ =>
				{
					var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					var hit = Physics2D.Raycast(ray.origin, ray.direction);
					return hit;
				})
				.Where(hit => hit.collider?.gameObject == gameObject)
				.TimeInterval()
				.Select(t => t.Interval.TotalSeconds)
				.Buffer(2, 1)
				.Where(list => list.Count > 0 && list[0] > IntervalSec)
				.Where(list => list.Count > 1 && list[1] <= IntervalSec)
				.Where(_ => isTouch)
				.Do(_ => { isTouch = false; })
				.Select(_ =>
				{
					var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					var hit = Physics2D.Raycast(ray.origin, ray.direction);
					return hit;
				})
				.Where(hit => hit.collider?.gameObject == gameObject)
				.Subscribe(hit =>
				{
					//イベント通知
					_StreamDoubleTouchUp.OnNext(hit.point);
				})
				.AddTo(gameObject);

		}

		/// <summary>
		/// ダブルタッチストリーム
		/// </summary>
		public IObservable<Vector3> OnDoubleTouchDown()
		{
			return _StreamDoubleTouchDown;
		}

		/// <summary>
		/// ダブルタッチストリーム
		/// </summary>
		public IObservable<Vector3> OnDoubleTouchUp()
		{
			return _StreamDoubleTouchUp;
		}
	}
}
