/*
 * Fades the splash graphic out with LeanTween and destroys its own GameObject once the active
 * scene's build index differs from the one recorded in Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace UnityGame.Utility
{
    public class Splash : MonoBehaviour
    {
        [SerializeField] private RectTransform _Splash;
        [SerializeField] private float _FadeSec = 0.5f;

        private int _BuildIndex;

        void Awake()
        {
            _BuildIndex = SceneManager.GetActiveScene().buildIndex;
        }

        void Start()
        {
        }

        void Update()
        {
            if (_BuildIndex != SceneManager.GetActiveScene().buildIndex)
            {
                // Updating the index first keeps later frames from starting another fade.
                _BuildIndex = SceneManager.GetActiveScene().buildIndex;
                LeanTween.alpha(_Splash, 0, _FadeSec).setOnComplete(() => { Destroy(gameObject); });
            }
        }
    }
}
