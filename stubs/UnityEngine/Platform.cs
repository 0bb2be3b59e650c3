// Stand-in for the Unity engine's platform services: Application, SystemInfo, PlayerPrefs, Debug
// and WWW, for a phone that the host stands for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { Android, LinuxPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        internal static bool quitting;

        /// <summary>Folders the host chooses.</summary>
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in", "data");
        public static string temporaryCachePath = Path.Combine(Path.GetTempPath(), "unity-stand-in", "cache");
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// These are plain fields starting as Android and reachable, unlike Unity, where both are
        /// read-only and report the real device.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string unityVersion = "5.6 stand-in";

        /// <summary>True once Quit was called: the host's loop ends.</summary>
        public static bool isQuitting { get { return quitting; } }

        public static void Quit()
        {
            Console.WriteLine("[app] quit");
            quitting = true;
            foreach (GameObject o in Host.objects.Where(o => o.transform.parent == null).ToList()) o.DestroyTree();
        }

        public static void OpenURL(string url) { Console.WriteLine("[app] open " + url); }
    }

    /// <summary>
    /// Fixed, assignable values here, unlike Unity, where SystemInfo reports the running device and
    /// cannot be set.
    /// </summary>
    public static class SystemInfo
    {
        public static string deviceModel = "Stand-in Phone";
        public static string operatingSystem = "Android OS 7.0 / API-24";
        public static string graphicsDeviceVendor = "Stand-in GPU Vendor";
        public static string graphicsDeviceName = "Stand-in GPU";
        public static int graphicsMemorySize = 1024;
    }

    /// <summary>Kept in a file under persistentDataPath, so that values survive a restart.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, int> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) { int v; return Values.TryGetValue(key, out v) ? v : defaultValue; }

        /// <summary>
        /// Every SetInt, DeleteKey and DeleteAll writes the whole file at once, unlike Unity, which
        /// keeps changes in memory until PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }

        public static void DeleteKey(string key) { Values.Remove(key); Save(); }

        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[Log] " + message); }
        public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
        public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
    }

    /// <summary>Loads at once, so a coroutine that yields it goes on in the next frame.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string error;
        public byte[] bytes = new byte[0];

        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("http://") || url.StartsWith("https://"))
                {
                    HttpResponseMessage response = http.GetAsync(url).GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    else bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                }
                else bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring("file://".Length) : url);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>Sized from the PNG header; anything else gives Unity's 8x8 placeholder.</summary>
        public Texture2D texture
        {
            get
            {
                bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                return png ? new Texture2D(BigEndian(16), BigEndian(20)) : new Texture2D(8, 8);
            }
        }

        int BigEndian(int at) { return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3]; }

        public void Dispose() { }
    }
}
