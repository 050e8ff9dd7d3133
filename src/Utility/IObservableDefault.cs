/*
 * Interfaces for types that expose a notification stream, carrying either bare Unit signals or
 * typed values.
 */
namespace UnityGame.Utility
{
    using System;
    using UniRx;

    /// <summary>通知ストリームを持つ</summary>
    public interface IObservableDefault
    {
        IObservable<Unit> OnStream();
    }

    /// <summary>値付きの通知ストリームを持つ</summary>
    public interface IObservableEx<T>
    {
        IObservable<T> OnStream();
    }
}
