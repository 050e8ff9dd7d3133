/*
 * Shows a review request window at the top of the screen. The positive button opens the store
 * review page and closes the window; the negative button only closes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;
using UnityGame.Core.UI;
using UniRx;
using UnityGame.App.Manager;

namespace UnityGame.App.Action.Presenter
{
    /// <summary>
    /// レビューを催促する.
    /// Dependent: None.
    /// </summary>
    ///------------------------------------------------------------------------------
    public class Review : UIBase
    {
        //------------------------------------------------------------------------------
        [SerializeField] Button _BtnPositive = null;
        [SerializeField] Button _BtnNegative = null;
        //------------------------------------------------------------------------------
        void Start()
        {
            // Requires a child "Root" with a child "Window". The window is anchored top-center and
            // sits 350 units down from the top edge.
            var window = transform.Find("Root").transform.Find("Window").GetComponent<RectTransform>();
            window.SetAnchor(AnchorPresets.TopCenter);
            window.anchoredPosition = new Vector2(0, -350);
            // The window closes after the review page is requested, whichever button is pressed.
            _BtnPositive.OnClickAsObservable().Subscribe(_ => { Plugins.ShowReviewPage("YOUR_APP_STORE_ID"); Close(); });
            _BtnNegative.OnClickAsObservable().Subscribe(_ => { Close(); });
        }
    }
}
