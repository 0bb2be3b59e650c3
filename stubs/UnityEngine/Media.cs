// Stand-in for the Unity engine's audio, camera, rendering and UI types, its math types, the Unity
// Analytics service, VR settings and the phone's Java side. Nothing is drawn or heard: the values
// are kept so that the scripts' logic runs and can be seen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>A playing source advances with unscaled time and stops at its clip's end unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float oneShot;

        public AudioClip clip;
        public float volume = 1f;
        public float time;
        public bool loop;

        public bool isPlaying { get { return playing && !paused || oneShot > 0f; } }

        public void Play()
        {
            if (!enabled || clip == null) return;
            Console.WriteLine("[audio] " + name + " plays " + clip.name);
            playing = true;
            paused = false;
            time = 0f;
        }

        public void Pause() { paused = playing; }
        public void UnPause() { paused = false; }
        public void Stop() { playing = paused = false; time = 0f; }
        public void PlayOneShot(AudioClip shot) { if (enabled && shot != null) oneShot = Math.Max(oneShot, shot.length); }

        internal override void Tick()
        {
            oneShot = Math.Max(0f, oneShot - Time.unscaledDeltaTime);
            if (!playing || paused) return;
            time += Time.unscaledDeltaTime;
            if (time < clip.length) return;
            if (loop) time -= clip.length;
            else Stop();
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Host.components.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera"); }
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        /// <summary>
        /// Out-of-range coordinates throw or fall into another row here; Unity clamps or repeats
        /// them by the texture's wrap mode.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        /// <summary>
        /// Does nothing here; in Unity, Apply uploads the set pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Rect rect;
        /// <summary>
        /// Keeps only the rect: texture and pivot are dropped, while a Unity sprite refers to its
        /// texture and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { rect = rect }; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color;
        public Vector2 mainTextureScale, mainTextureOffset;
        /// <summary>
        /// Ignores the property name and always sets mainTextureScale; Unity sets the named
        /// property.
        /// </summary>
        public void SetTextureScale(string property, Vector2 scale) { mainTextureScale = scale; }
        public void SetTextureOffset(string property, Vector2 offset) { mainTextureOffset = offset; }
    }

    public class MeshRenderer : Component
    {
        public Material[] materials = { new Material() };
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(); } }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
        /// <summary>
        /// Prints plain numbers, as (0, 90, 0); Unity rounds to one decimal, as (0.0, 90.0, 0.0).
        /// </summary>
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public const float Deg2Rad = 0.01745329f;
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// max is never returned here, while Unity's float Range includes it.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    /// <summary>A curve without keys: it evaluates to its input.</summary>
    public class AnimationCurve
    {
        public float Evaluate(float time) { return time; }
    }

    /// <summary>The phone's Java side: the activity answers with the permission state the host sets.</summary>
    public class AndroidJavaObject
    {
        static readonly AndroidJavaObject activity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
        static readonly Dictionary<string, string> intentConstants = new Dictionary<string, string>
        {
            { "ACTION_SEND", "android.intent.action.SEND" },
            { "EXTRA_SUBJECT", "android.intent.extra.SUBJECT" },
            { "EXTRA_TITLE", "android.intent.extra.TITLE" },
            { "EXTRA_TEXT", "android.intent.extra.TEXT" }
        };

        /// <summary>PERMISSION_GRANTED, PERMISSION_DENIED or PERMISSION_BLOCKED_OR_NEVER_ASKED.</summary>
        public static string PermissionState = "PERMISSION_BLOCKED_OR_NEVER_ASKED";
        /// <summary>What the activity was asked to do, in order.</summary>
        public static readonly List<string> Calls = new List<string>();

        readonly string className;
        readonly List<string> extras = new List<string>();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T GetStatic<T>(string field) { return (T)(field == "currentActivity" ? activity : (object)intentConstants[field]); }

        public void Call(string method, params object[] args) { Call<object>(method, args); }

        public T Call<T>(string method, params object[] args)
        {
            if (method == "checkPermission") return (T)(object)PermissionState;
            if (className == "android.content.Intent") extras.Add(method + " " + string.Join("=", args));
            else
            {
                string call = method + (method == "startActivity" ? " " + args[0] : "");
                Calls.Add(call);
                Console.WriteLine("[android] " + call);
            }
            return this is T self ? self : default(T);
        }

        public override string ToString() { return className + " {" + string.Join(", ", extras) + "}"; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        /// <summary>Off for the Cardboard build, on for the GearVR build.</summary>
        public static bool enabled;
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>Stand-in for the Unity Analytics service: prints each event with its data.</summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            string data = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine("[analytics] " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action listeners;
        public void AddListener(Action call) { listeners += call; }
        public void Invoke() { if (listeners != null) listeners(); }
    }
}
