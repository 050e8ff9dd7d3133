/*
 * One stage button in the stage select list. Start reads the values stored by Set, so Set has to
 * run before Start. Start looks up that stage's save entry, then shows it as locked or as playable
 * with a background and clear mark. It also fills earned stars and wires the button to load the
 * stage scene.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;
using KoganeUnityLib;
using DG.Tweening;
using UnityGame.Core;
using UnityGame.Core.UI;
using UnityGame.App.Manager;
using UnityGame.App.Scene;

namespace UnityGame.App.Presenter
{
    public class StageSelectItem : MonoBehaviour
    {
        /// <summary>
        /// Two backgrounds per level, alternated by list position.
        /// </summary>
        [SerializeField]
        private Sprite[] SpritePattern;

        [SerializeField]
        private Image _Bg;
        [SerializeField]
        private Button _Button;
        [SerializeField]
        private Text _Text;

        [SerializeField]
        private Text _TextNum;

        [SerializeField]
        private GameObject _Clear;

        [SerializeField]
        private GameObject _Lock;

        [SerializeField]
        private GameObject StarLayout;
        [SerializeField]
        private Image[] _StarImage;
        [SerializeField]
        private Sprite _StarSprite;

        private Stage.Level Level;

        private int _Index;

        private int _StageNo;

        // Start is called before the first frame update
        private void Start()
        {
            // Save data is indexed by stage number, not by list position.
            SaveManager.StageData save = SaveManager.Instance.Game.Stage[_StageNo];

            var isLock = (save.IsRelease == false);

            _Text.text = $"{_Index + 1}";
            // A locked stage keeps its existing text color, and an unlocked one turns white.
            _Text.color = (isLock) ? _Text.color : Color.white;
            if (isLock)
            {
                _Clear.SetActive(false);
                _Button.interactable = false;
            }
            else
            {
                _Lock.SetActive(false);
                _Clear.SetActive(save.IsClear);
                int index = 0;
                if (Level != Stage.Level.DEBUG)
                {
                    // Odd and even positions alternate within the level's pair. If Level's integer
                    // value is 2 and _Index is 3, index = 1 + 2 = 3. DEBUG always uses the first
                    // pair.
                    index = (_Index % 2) + ((int)(Level - 1) * 2);
                }
                else
                {
                    index = _Index % 2;
                }
                _Bg.sprite = SpritePattern[index];
            }
            // A star image whose position appears in the saved StarCoin list gets the earned
            // sprite. Images inactive in the hierarchy are skipped.
            _StarImage.ForEach((img, index) =>
            {
                if (img.gameObject.activeInHierarchy && save.StarCoin.Exists(x => x.Equals(index)))
                {
                    img.sprite = _StarSprite;
                }
            });
            // ThrottleFirst drops further clicks for 0.1 seconds after one is handled.
            _Button.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(0.1f)).Subscribe(_ =>
            {
                SoundManager.Instance?.PlaySe(SoundManager.Se.Decide);

                // Analytics get the 1-based list position, the same number shown on the button.
                Analytics.Adbrix.FirstTimeExperience(Analytics.Adbrix.Type.Select, Level, _Index + 1);
                Analytics.Adbrix.Retention(Analytics.Adbrix.Type.Select, Level, _Index + 1);

                // The scene name is built from the stage number, so stage 12 loads "Stage12".
                SceneManager.Instance?.Change($"Stage{_StageNo}", true, null);
            });
        }

        public void Set(int index, int stageNo, Stage.Level level)
        {
            _Index = index;
            _StageNo = stageNo;
            Level = level;
        }
    }
}
