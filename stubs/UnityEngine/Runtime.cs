// Stand-in for the Unity engine, not Unity's code: time, input, logging, the application, player
// preferences, scene loading and the coroutine yields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        /// <summary>
        /// Holds for one frame after a tap or the end of a swipe.
        /// </summary>
        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && Engine.mouseUp;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum SystemLanguage
    {
        English,
        Japanese,
        Unknown,
    }

    public static class Application
    {
        /// <summary>
        /// From LANG: ja is Japanese, en is English, anything else Unknown.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
                if (lang.StartsWith("ja")) return SystemLanguage.Japanese;
                if (lang.StartsWith("en")) return SystemLanguage.English;
                return SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// Where PlayerPrefs keeps its file; the host or a test may point it elsewhere before first use.
        /// </summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-standin");

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static string temporaryCachePath { get { return Path.GetTempPath(); } }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    /// <summary>
    /// Int and string keys, written to a file under persistentDataPath on Save and read back on
    /// first use.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            var cells = line.Split('\t');
                            values[cells[1]] = cells[0] == "i" ? (object)int.Parse(cells[2]) : cells[2];
                        }
                    }
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => string.Format("{0}\t{1}\t{2}", p.Value is int ? "i" : "s", p.Key, p.Value)));
        }
    }

    public sealed class Coroutine
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitWhile
    {
        internal readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the end of the frame every object is destroyed and scene 0 is built again.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.sceneRequested = true;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Only the namespace is used by the game (a using directive).
    public interface ILocalUser
    {
    }
}
