/*
 * Waits for the PlayableDirector on this object to stop. Its handler then marks the opening as
 * seen, saves and loads the first stage in the assigned stage data.
 */
using UnityEngine;
using UnityEngine.Playables;
using UniRx;
using UniRx.Triggers;
using UnityGame.App.Manager;
using UnityGame.Core;

namespace UnityGame.App.Scene
{
    public class Opening : Base
    {
        [SerializeField]
        private UnityGame.Data.DataStage _DataStage;

        // Start is called before the first frame update
        private void Start()
        {
            System.Action<PlayableDirector> action = _ =>
            {
                SaveManager.Instance.Config.IsOpning = true;
                SaveManager.Instance.Save();
                // Order[0] is taken regardless of its level.
                SceneManager.Instance?.Change($"Stage{_DataStage.Order[0].StageNo}", true, null);
            };

            PlayableDirector pd = GetComponent<PlayableDirector>();
            pd.stopped += action;

            this.OnDestroyAsObservable().Subscribe(_ =>
            {
                // Removes the handler on destroy, so a later stop event does not run it.
                pd.stopped -= action;
            });
        }
    }
}
