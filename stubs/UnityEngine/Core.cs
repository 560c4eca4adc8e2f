// Stand-in for the engine's static services: Time, Application, Debug, Screen, Input, PlayerPrefs, SystemInfo.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's static services for a headless run: a host drives Time and Input frame
    /// by frame, Application and Debug write to the console, Screen keeps fixed sizes, and
    /// PlayerPrefs and the device id live in files under persistentDataPath.
    /// </summary>
    public static class Time
    {
        static Stopwatch s_Clock = Stopwatch.StartNew();
        static float s_Time;
        static float s_Delta;
        static int s_Frame;

        internal static void Restart()
        {
            s_Time = realtimeSinceStartup;
            s_Delta = 0f;
            s_Frame = 0;
        }

        internal static void BeginFrame()
        {
            float now = realtimeSinceStartup;
            s_Delta = s_Frame == 0 ? 0.02f : Math.Min(now - s_Time, maximumDeltaTime);
            s_Time = s_Frame == 0 ? now : s_Time + s_Delta;
            s_Frame++;
        }

        public static float realtimeSinceStartup
        {
            get { return (float)s_Clock.Elapsed.TotalSeconds; }
        }

        /// <summary>
        /// time scales the whole elapsed time, so changing timeScale makes time jump; Unity adds up
        /// scaled deltas, so time only changes pace.
        /// </summary>
        public static float time { get { return s_Time * timeScale; } }
        public static float unscaledTime { get { return s_Time; } }
        public static float deltaTime { get { return s_Delta * timeScale; } }
        public static float unscaledDeltaTime { get { return s_Delta; } }
        /// <summary>
        /// Unity smooths this over frames; here it equals deltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// A value set is ignored and 0.02 is always returned; Unity keeps the value set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } set { } }
        public static float maximumDeltaTime = 0.3333333f;
        public static float timeScale = 1f;
        public static int frameCount { get { return s_Frame; } }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static string s_PersistentDataPath;

        /// <summary>
        /// Fixed values: Unity reports the real platform, editor state and network.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static int targetFrameRate = -1;
        public static bool runInBackground;
        public static string version = "1.0";

        public static bool isQuitting { get; private set; }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        // A folder under the working directory, or where the host points it.
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                    s_PersistentDataPath = Path.GetFullPath("PersistentData");
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        public static string temporaryCachePath
        {
            get { return persistentDataPath; }
        }

        /// <summary>
        /// Unity closes the player; here isQuitting is set and PlayerLoop.Broadcast called, and
        /// nothing here ends the process.
        /// </summary>
        public static void Quit()
        {
            isQuitting = true;
            PlayerLoop.Broadcast("OnApplicationQuit", null);
        }

        // Restores the state of a new start of the player.
        public static void Restart()
        {
            isQuitting = false;
        }

        /// <summary>
        /// Unity saves the rendered frame; here the image is blank.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            Texture2D shot = new Texture2D(Screen.width, Screen.height);
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), shot.EncodeToPNG());
        }

        /// <summary>
        /// Unity opens the link; here it is only logged.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null)
                logMessageReceived(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static TextWriter output = Console.Out;

        static void Write(string text, string stack, LogType type)
        {
            lock (output)
                output.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Report(text, stack, type);
        }

        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString(), "", LogType.Log);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(message == null ? "Null" : message.ToString(), "", LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write(message == null ? "Null" : message.ToString(), Environment.StackTrace, LogType.Error);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 160f;
        static ScreenOrientation s_Orientation = ScreenOrientation.LandscapeLeft;

        // Turning the phone between portrait and landscape swaps the screen's sides.
        public static ScreenOrientation orientation
        {
            get { return s_Orientation; }
            set
            {
                bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
                if (portrait != (width < height))
                {
                    int w = width;
                    width = height;
                    height = w;
                }
                s_Orientation = value;
            }
        }
        public static int sleepTimeout;
        public static bool autorotateToPortrait;
        public static bool autorotateToPortraitUpsideDown;
        public static bool autorotateToLandscapeLeft;
        public static bool autorotateToLandscapeRight;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    // Fed by the host's console: keys pressed this frame, the touch held and the mouse.
    public static class Input
    {
        internal static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        internal static List<Touch> s_Touches = new List<Touch>();

        public static Vector3 mousePosition;
        public static bool multiTouchEnabled = true;

        public static void PressKey(KeyCode key)
        {
            s_Down.Add(key);
        }

        public static void SetTouch(Vector2 position, TouchPhase phase)
        {
            s_Touches.Clear();
            if (phase != TouchPhase.Ended)
                s_Touches.Add(new Touch { fingerId = 0, position = position, phase = phase, tapCount = 1 });
            mousePosition = position;
        }

        public static void EndFrame()
        {
            s_Down.Clear();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        /// <summary>
        /// True only in the frame a key was pressed, as with GetKeyDown; Unity's GetKey stays true
        /// while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        /// <summary>
        /// GetKeyUp and GetMouseButtonUp always return false here, unlike Unity.
        /// </summary>
        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_Touches.Count > 0;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_Touches.Count > 0 && s_Touches[0].phase == TouchPhase.Began;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        public static int touchCount
        {
            get { return s_Touches.Count; }
        }

        public static Touch[] touches
        {
            get { return s_Touches.ToArray(); }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Home = 278,
        Menu = 319
    }

    // Kept in a file under persistentDataPath, as the phone keeps them.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Prefs;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (s_Prefs == null)
                    s_Prefs = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                return s_Prefs;
            }
        }

        // Forgets what was read, so the next read comes from the file again.
        public static void Reload()
        {
            s_Prefs = null;
        }

        /// <summary>
        /// Each change is written to the file at once; Unity writes on Save or when the player
        /// quits.
        /// </summary>
        static void Set(string key, object value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs));
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Prefs.TryGetValue(key, out v) && v != null ? v.ToString() : defaultValue;
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Prefs.TryGetValue(key, out v) ? Convert.ToInt32(v) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Prefs.TryGetValue(key, out v) ? Convert.ToSingle(v) : defaultValue;
        }
    }

    public static class SystemInfo
    {
        // One phone per data folder: an id made on first use and kept there.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file))
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file);
            }
        }

        public static string deviceModel = "stand-in phone";
        public static string operatingSystem = "Android OS";
        public static int systemMemorySize = 2048;
    }

    public struct LayerMask
    {
        static string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "SnakeForShop" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_Names, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < s_Names.Length ? s_Names[layer] : "";
        }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute()
        {
        }

        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
