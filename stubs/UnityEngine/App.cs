// Stand-in for Unity's Application, Screen, Input and QualitySettings (no engine here): values the host sets, reset
// with the engine; a press or release is seen as Down/Up during the next frame only.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static Application() => Host.Resetting += () =>
        {
            systemLanguage = SystemLanguage.English;
            targetFrameRate = -1;
            focusChanged = null;
            deepLinkActivated = null;
        };

        public static event Action<bool> focusChanged;
        public static event Action<string> deepLinkActivated;
        /// <summary>Stand-in settable: the device's language.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string version => "1.0.0";
        public static string productName => "Program";
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The folder in PROGRAM_DATA_PATH, else ~/.program-data; made when first asked for.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PROGRAM_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".program-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL " + url);
        internal static void RaiseFocusChanged(bool focus) => Debug.Catch(() => focusChanged?.Invoke(focus));

        /// <summary>Stand-in-only: the app is opened through a deep link.</summary>
        public static void ActivateDeepLink(string url) => Debug.Catch(() => deepLinkActivated?.Invoke(url));
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Screen
    {
        static Screen() => Host.Resetting += () => { width = 1080; height = 1920; dpi = 480; };
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>Stand-in settable.</summary>
        public static float dpi { get; set; } = 480;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Input
    {
        static readonly bool[] _Held = new bool[3], _Down = new bool[3], _Up = new bool[3];
        static readonly List<(int button, bool press)> _Pending = new List<(int, bool)>();

        static Input()
        {
            Host.FrameStarting += () =>
            {
                foreach (var (button, press) in _Pending)
                {
                    (press ? _Down : _Up)[button] = true;
                    _Held[button] = press;
                }
                _Pending.Clear();
            };
            Host.FrameEnded += () => { Array.Clear(_Down); Array.Clear(_Up); };
            Host.Resetting += () => { _Pending.Clear(); Array.Clear(_Held); Array.Clear(_Down); Array.Clear(_Up); mousePosition = Vector3.zero; };
        }

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => _Held[button];
        public static bool GetMouseButtonDown(int button) => _Down[button];
        public static bool GetMouseButtonUp(int button) => _Up[button];

        /// <summary>Stand-in-only: the pointer goes down at position (seen during the next frame).</summary>
        public static void Press(Vector3 position, int button = 0) { mousePosition = position; _Pending.Add((button, true)); }
        /// <summary>Stand-in-only: the pointer goes up at position (seen during the next frame).</summary>
        public static void Release(Vector3 position, int button = 0) { mousePosition = position; _Pending.Add((button, false)); }
        /// <summary>Stand-in-only: the pointer moves.</summary>
        public static void Move(Vector3 position) => mousePosition = position;
    }
}
