/*
 * The entry scene. Every launch first sets up the analytics SDKs. On the first launch, while
 * IsOpning is false, it sets that flag, stores the first EASY stage in the order as the start
 * stage, saves, sends first-launch analytics and loads that stage directly. Every later launch
 * loads the Top scene.
 */
using System.Linq;
using UnityEngine;
using UnityGame.App.Manager;
using UnityGame.Core;

namespace UnityGame.App.Scene
{
    public class Init : MonoBehaviour
    {
        void Awake()
        {
        }

        // Start is called before the first frame update
        void Start()
        {
            // Runs before the launch check, so the SDKs start on every launch.
            SetupSdk();
            if (!SaveManager.Instance.Config.IsOpning)
            {
                SaveManager.Instance.Config.IsOpning = true;
                // First expects at least one EASY entry in the stage order and throws
                // InvalidOperationException if there is none.
                SaveManager.Instance.Game.StartPlayStageNo = DataManager.Instance._DataStage.Order.FindAll(x => x.Level.Equals(Stage.Level.EASY)).First().StageNo;
                SaveManager.Instance.Save();

                // The event name is the app version with a fixed suffix, so version 1.2.0 sends
                // "1.2.0-0-000-0".
                Analytics.Adbrix.FirstTimeExperience($"{Application.version}-0-000-0");
                Analytics.Adbrix.Retention($"{Application.version}-0-000-0");

                // Find returns the same first EASY entry stored above, so the loaded stage matches
                // StartPlayStageNo.
                int stage = DataManager.Instance._DataStage.Order.Find(x => x.Level.Equals(Stage.Level.EASY)).StageNo;
                Analytics.Adbrix.FirstTimeExperience(Analytics.Adbrix.Type.Select, Stage.Level.EASY, 1);
                Analytics.Adbrix.Retention(Analytics.Adbrix.Type.Select, Stage.Level.EASY, 1);

                SceneManager.Instance?.Change($"Stage{stage}", true, null);
            }
            else
            {
                SceneManager.Instance?.Change("Top", true, null);
            }
        }

        /// <summary>
        /// 各種SDKのセットアップ
        /// </summary>
        private void SetupSdk()
        {
            // The plugin is initialized, then the application and session are started, in that
            // order.
            IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startApplication();
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();

            Tenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
            instance.Connect();

            Analytics.GameAnalytics.Init();
        }
    }
}
