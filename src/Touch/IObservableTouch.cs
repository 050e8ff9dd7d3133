/*
 * Declares one interface per pointer gesture: double click down and up, double touch down and up,
 * drag start, drag and drag end. Each exposes an IObservable of Vector3 values, so code can
 * subscribe to just the gestures it needs.
 */
using System;
using UnityEngine;

namespace UnityGame.Touch
{
    public interface IObservableDoubleClickDown
    {
        IObservable<Vector3> OnDoubleClickDown();
    }

    public interface IObservableDoubleClickUp
    {
        IObservable<Vector3> OnDoubleClickUp();
    }

    public interface IObservableDoubleTouchDown
    {
        IObservable<Vector3> OnDoubleTouchDown();
    }

    public interface IObservableDoubleTouchUp
    {
        IObservable<Vector3> OnDoubleTouchUp();
    }

    public interface IObservableDragStart
    {
        IObservable<Vector3> OnDragStart();
    }

    public interface IObservableDrag
    {
        IObservable<Vector3> OnDrag();
    }

    public interface IObservableDragEnd
    {
        IObservable<Vector3> OnDragEnd();
    }
}
