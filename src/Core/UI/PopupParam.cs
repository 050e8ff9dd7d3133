/*
 * Carries one popup's callbacks and one argument between whoever requests the popup and whoever
 * shows it. The setters return the same instance, so calls chain like Show(...).SetClose(...).
 * Each Call method runs its callback at most once and then clears it, so calling it again does
 * nothing until a new callback is set.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UnityGame.Core.UI
{
    ///-------------------------------------------------------------------------------
    public class PopupParam
    {
        UnityAction _CallbackOpen = null;
        UnityAction _CallbackClose = null;
        UnityAction _CallbackDecide = null;
        UnityAction _CallbackCancel = null;
        /// <summary>
        /// Holds a single value of any type. Setting a new one replaces the old one.
        /// </summary>
        object _ArgumentObject { get; set; }
        /// <summary>
        /// Not set anywhere in this class, so it stays null unless a caller assigns it.
        /// </summary>
        public UIBase UIBase { get; set; } = null;
        /// <summary>アクションのセットを行う</summary>
        ///-------------------------------------------------------------------------------
        public PopupParam SetOpen(UnityAction act)
        {
            _CallbackOpen = act;
            return this;
        }
        /// <summary>アクションのセットを行う</summary>
        ///-------------------------------------------------------------------------------
        public PopupParam SetClose(UnityAction act)
        {
            _CallbackClose = act;
            return this;
        }
        /// <summary>アクションのセットを行う</summary>
        ///-------------------------------------------------------------------------------
        public PopupParam SetDecide(UnityAction act)
        {
            _CallbackDecide = act;
            return this;
        }
        /// <summary>アクションのセットを行う</summary>
        ///-------------------------------------------------------------------------------
        public PopupParam SetCancel(UnityAction act)
        {
            _CallbackCancel = act;
            return this;
        }
        /// <summary>パラメータのセットを行う</summary>
        ///-------------------------------------------------------------------------------
        public PopupParam SetParam<T>(T obj)
        {
            _ArgumentObject = obj;
            return this;
        }
        /// <summary>パラメータを取り出す</summary>
        ///-------------------------------------------------------------------------------
        public T GetParam<T>() { return (T)_ArgumentObject;  }
        /// <summary>実行したら（遷移アニメーションが綺麗な状態の時）呼ぶと安全</summary>
        ///-------------------------------------------------------------------------------
        public void CallOpen()
        {
            // Cleared after invoking, so a repeated open notification runs nothing. If the
            // callback throws, the field is not cleared.
            if (_CallbackOpen != null) { _CallbackOpen.Invoke(); _CallbackOpen = null; }
        }
        /// <summary>実行したら（遷移アニメーションが綺麗な状態の時）呼ぶと安全</summary>
        ///-------------------------------------------------------------------------------
        public void CallClose()
        {
            // The close callback is where chained actions such as reopening a parent screen run,
            // and it runs only once per SetClose.
            if (_CallbackClose != null) { _CallbackClose.Invoke(); _CallbackClose = null; }
        }
        /// <summary>実行したら（遷移アニメーションが綺麗な状態の時）呼ぶと安全</summary>
        ///-------------------------------------------------------------------------------
        public void CallDecide()
        {
            if (_CallbackDecide != null) { _CallbackDecide.Invoke(); _CallbackDecide = null; }
        }
        /// <summary>実行したら（遷移アニメーションが綺麗な状態の時）呼ぶと安全</summary>
        ///-------------------------------------------------------------------------------
        public void CallCancel()
        {
            if (_CallbackCancel != null) { _CallbackCancel.Invoke(); _CallbackCancel = null; }
        }
    }
}
