// Stand-in for Unity's UnityEngine.Application, Screen, QualitySettings and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class Application
    {
        private static bool? _isEditor;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string text, string stackTrace, LogType type) => logMessageReceived?.Invoke(text, stackTrace, type);

        public static string persistentDataPath
        {
            get
            {
                // Unity derives this path from the platform and the company and product names.
                // This stub uses GALDELIO_DATA_PATH or a fixed folder under the user profile, and
                // creates the folder on every read.
                var p = Environment.GetEnvironmentVariable("GALDELIO_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                {
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Galdelio");
                }
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>
        /// A built Unity player reports its game data folder here, while this stub gives the
        /// application's base directory.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        public static bool isEditor
        {
            get => _isEditor ?? Environment.GetEnvironmentVariable("GALDELIO_EDITOR") == "1";
            set => _isEditor = value;
        }

        public static bool isPlaying => true;
        public static bool runInBackground { get; set; }
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// A fixed value in this stub, whereas Unity returns the version set in the project's
        /// player settings.
        /// </summary>
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() => EngineLoop.QuitRequested = true;
        /// <summary>
        /// This stub ignores the exit code, while a Unity player exits with it.
        /// </summary>
        public static void Quit(int exitCode) => Quit();
        /// <summary>
        /// Does nothing in this stub, whereas Unity opens the URL with the system's default
        /// handler.
        /// </summary>
        public static void OpenURL(string url) { }

        internal static void Reset()
        {
            _isEditor = null;
            targetFrameRate = -1;
            logMessageReceived = null;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public static class Screen
    {
        private static readonly Resolution[] _resolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 }
        };

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        /// <summary>
        /// A fixed list of three 60 Hz modes in this stub, whereas Unity lists the modes the
        /// display supports.
        /// </summary>
        public static Resolution[] resolutions => (Resolution[])_resolutions.Clone();
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };

        /// <summary>The player keeps the size and mode for the next start (in PlayerPrefs).</summary>
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
            PlayerPrefs.SetInt("Screen Width", w);
            PlayerPrefs.SetInt("Screen Height", h);
            PlayerPrefs.SetInt("Screen Fullscreen", full ? 1 : 0);
        }

        public static void SetResolution(int w, int h, FullScreenMode mode)
        {
            SetResolution(w, h, mode != FullScreenMode.Windowed);
            fullScreenMode = mode;
        }

        internal static void Reset()
        {
            width = PlayerPrefs.GetInt("Screen Width", 1920);
            height = PlayerPrefs.GetInt("Screen Height", 1080);
            fullScreen = PlayerPrefs.GetInt("Screen Fullscreen", 1) == 1;
            fullScreenMode = FullScreenMode.FullScreenWindow;
        }
    }

    public static class QualitySettings
    {
        private static int _level = 2;

        public static string[] names => new[] { "Low", "Medium", "High" };
        public static int GetQualityLevel() => _level;
        public static void SetQualityLevel(int index)
        {
            _level = Mathf.Clamp(index, 0, names.Length - 1);
            PlayerPrefs.SetInt("Quality Level", _level);
        }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => SetQualityLevel(index);

        internal static void Reset() => _level = PlayerPrefs.GetInt("Quality Level", 2);
    }

    /// <summary>Preferences kept in persistentDataPath/PlayerPrefs.json, written on each change.</summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        private static Store _store;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Store Data
        {
            get
            {
                if (_store != null) return _store;
                _store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
                return _store;
            }
        }

        public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Data.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.Floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.Strings.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// In this stub every set rewrites the whole file at once, whereas Unity keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); Data.Ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); Data.Floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Data.Strings[key] = value; Save(); }
        public static void DeleteKey(string key) { Remove(key); Save(); }
        public static void DeleteAll() { _store = new Store(); Save(); }

        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));

        private static void Remove(string key)
        {
            Data.Ints.Remove(key);
            Data.Floats.Remove(key);
            Data.Strings.Remove(key);
        }

        internal static void Reset() => _store = null;
    }
}
