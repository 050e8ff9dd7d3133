// The short host: does Unity's part for the first scene, Init (its objects, the load, the frames), and no more.
using System;
using UnityEngine;
using UnityGame.App.Manager;
using UnityGame.Data;
using UnityGame.Utility;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

namespace Example
{
    public static class Boot
    {
        /// <summary>Registers the Init scene: the managers and the object with Init.</summary>
        public static void RegisterInit()
        {
            Host.RegisterScene("Init", () =>
            {
                Managers();
                new GameObject("UIManager").AddComponent<UIManager>();
                new GameObject("Init").AddComponent<UnityGame.App.Scene.Init>();
            });
        }

        /// <summary>The Init scene's managers with the shipped data, kept alive while the other scenes change.</summary>
        public static void Managers()
        {
            Keep<SaveManager>("SaveManager");
            Inspector.Set(Keep<SoundManager>("SoundManager"), "_BgmCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Keep<SceneManager>("SceneManager");
            var data = Keep<DataManager>("DataManager");
            data._DataStage = Resources.Load<DataStage>("Data/DataStage");
            data._DataShop = Resources.Load<DataShop>("Data/DataShop");
            Inspector.Set(Keep<TextData>("TextData"), "_Json", Resources.Load<TextAsset>("Text"));
            Keep<TimeScaler>("TimeScaler");
        }

        static T Keep<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            UnityEngine.Object.DontDestroyOnLoad(go);
            return go.AddComponent<T>();
        }

        static void Main()
        {
            UnitySceneManager.sceneLoaded += (scene, mode) => Console.WriteLine($"Scene loaded: {scene.name}");
            Console.WriteLine($"Data folder: {Application.persistentDataPath}");
            RegisterInit();
            UnitySceneManager.LoadScene("Init");
            Host.Run(60);
            foreach (var error in Host.Errors) Console.Error.WriteLine($"Error: {error.Message}");
        }
    }
}
