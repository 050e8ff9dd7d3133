/*
 * Sets up the in-game HUD hint button. Tapping it pauses time, shows a rectangle ad and opens the
 * Hint panel in Pause mode through UIManager. Its close callback re-enables the button, resumes
 * time and hides the ad. Start also moves the home and retry buttons to the end of their sibling
 * order, so they render above their siblings.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;
using KoganeUnityLib;
using UnityGame.Ad;
using UnityGame.App.Manager;
using UnityGame.App.Scene;
using UnityGame.Core.UI;
using UnityGame.Utility;
using UnityGame.Data;
using DG.Tweening;

namespace UnityGame.App.Action.Presenter
{
    /// <summary>ハブ</summary>
    public class Hub : MonoBehaviour
    {
        /// <summary>スターバー</summary>
        [SerializeField]
        private GameObject _StarBar;
        /// <summary>ヒントボタン</summary>
        [SerializeField]
        private Button _BtnHint;
        /// <summary>ホームボタン</summary>
        public Button _BtnHome;
        /// <summary>リトライボタン</summary>
        public Button _BtnRetry;

        private static int _ClickCount = default;

        private void Awake()
        {
        }

        private void Start()
        {
            // Found once and captured by the click and close closures.
            var stage = GameObject.FindWithTag("Stage").GetComponent<Stage>();

            //ヒント 
            _BtnHint
                .OnClickAsObservable()
                .Subscribe(_ =>
                {
                    // Stays disabled until the panel's close callback, so repeated taps cannot
                    // open a second panel.
                    _BtnHint.interactable = false;
                    TimeScaler.Pause();
                    stage.IsTapHud = true;
                    SoundManager.Instance.PlaySe(SoundManager.Se.VcPause);

                    //Zoneの違うインタースティシャル広告の表示を避けるためここで
                    AdRectangle.Show();

                    // Must be set before Show, because Hint reads this static when it opens.
                    Hint._Type = Hint.Type.Pause;
                    UIManager.Instance.Show(typeof(Hint).Name)
                        .SetClose(() =>
                        {
                            _BtnHint.interactable = true;
                            TimeScaler.Resume();
                            stage.IsTapHud = true;

                            //Zoneの違うインタースティシャル広告の表示を避けるためここで
                            AdRectangle.Hide();
                        });
                });

            // The last sibling is drawn last, so these buttons render over the other children.
            _BtnHome.image.transform.SetAsLastSibling();
            _BtnRetry.image.transform.SetAsLastSibling();
        }

    }
}
