/*
 * Drives a shared popup backdrop. Start finds the backdrop and its Root image and collects UIBase
 * panels from its children, or else from its parent's. Each frame, Root is shown only while some
 * panel that uses the background is shown.
 */
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace UnityGame.Core.UI
{
    public class PopupBg : MonoBehaviour
    {
        /// <summary>
        /// 有効化
        /// </summary>
        private void Start()
        {
            // Uses this object when its name matches the class name, otherwise the child with that
            // name.
            var ui = name.Equals(GetType().Name) ? gameObject : transform.Find(GetType().Name)?.gameObject;

            var root = ui.FindEx("Root");
            var image = root.GetComponentInChildren<Image>();
            var alpha = image.color.a;
            var list = GetComponentsInChildren<UIBase>()?.ToList();
            if (list == null || list.Count == 0)
                list = transform.parent?.GetComponentsInChildren<UIBase>().ToList();

            this.UpdateAsObservable().Subscribe(b =>
            {
                var isShow  = false;
                var maxIndex = 0;
                list.ForEach(d =>
                {
                    if (d.IsEnableBg && d.IsShow)
                    {
                        isShow = true;
                        maxIndex = Mathf.Max(maxIndex, d.SiblingIndex);
                        // The alpha follows the shown panel with the highest SiblingIndex. It
                        // takes the original alpha for masked panels and 1/255 otherwise.
                        if (maxIndex == d.SiblingIndex)
                            image.SetColorA(d.IsBgMask ? alpha : 1f / 255f);
                    }
                });
                root.SetActive(isShow);
                if (isShow)
                {
                    // Places the backdrop one index below the top panel, clamped at 0. A top index
                    // of 3 gives 2, and 0 gives 0.
                    ui.transform.SetSiblingIndex(Mathf.Max(maxIndex - 1, 0));
                }
            });
        }
    }
}
