// The short host: does Unity's part for the first scene, Init (its objects, the load, the frames), and no more.
using System;
using System.Reflection;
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
            var sound = Keep<SoundManager>("SoundManager");
            Inspector.Set(sound, "_BgmCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Clips(sound, "_PoolBgm", (int)SoundManager.Bgm.Clear + 1);
            Clips(sound, "_PoolSe", (int)SoundManager.Se.BonusTicket + 1);
            Keep<SceneManager>("SceneManager");
            var data = Keep<DataManager>("DataManager");
            data._DataStage = Resources.Load<DataStage>("Data/DataStage");
            data._DataShop = Resources.Load<DataShop>("Data/DataShop");
            Inspector.Set(Keep<TextData>("TextData"), "_Json", Resources.Load<TextAsset>("Text"));
            Keep<TimeScaler>("TimeScaler");
        }

        /// <summary>Blank one-second clips in place of the game's sound files, one pool an id.</summary>
        static void Clips(SoundManager sound, string field, int count)
        {
            var type = typeof(UnityGame.Core.SoundSystem).GetNestedType("SoundPool", BindingFlags.NonPublic);
            var pools = Array.CreateInstance(type, count);
            for (int i = 0; i < count; i++)
            {
                var pool = Activator.CreateInstance(type, true);
                type.GetField("Clip").SetValue(pool, AudioClip.Create(field + i, 44100, 1, 44100, false));
                pools.SetValue(pool, i);
            }
            Inspector.Set(sound, field, pools);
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
