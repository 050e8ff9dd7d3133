/*
 * Opens the UI named in _Name through UIManager when the Button on the same object is clicked,
 * with clicks throttled to one per 0.1 seconds.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UnityGame.Utility
{
    /// <summary>
    /// Attach Button. 指定したUIを表示するクラス.
    /// Dependent: UIManager.
    /// </summary>
    ///-------------------------------------------------------------------------------
    public class UIConnector : MonoBehaviour
    {
        //-------------------------------------------------------------------------------
        [SerializeField] string _Name = "";
        //-------------------------------------------------------------------------------
        void Start()
        {
            // Requires a Button on this object, since GetComponent is used without a null check.
            GetComponent<Button>().OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(.1f)).Subscribe(_ =>
            {
                App.Manager.UIManager.Instance.Show(_Name);
            });
        }
    }
}
