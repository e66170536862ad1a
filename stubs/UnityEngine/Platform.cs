// Part of the stand-in for the Unity engine: the device and platform the scripts read (screen,
// system info, touches, gyroscope, permissions, the log), JSON, the Android bridge and scene loads.
// What a device or the host's app would report comes from Player's settings.
using System;
using System.Text.Json;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's logging, application, screen, system info, input, JSON and Android classes,
    /// and reads what a device reports from Player's static fields. Debug messages pass through
    /// Application.RaiseLog to logMessageReceived listeners. SceneManager.LoadScene only records
    /// the name in Player, which ends the scene and raises sceneLoaded at the end of the next
    /// Player.Step.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log, ""); }

        public static void Log(object message, Object context) { Log(message); }

        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }

        public static void LogWarning(object message) { Write(message, LogType.Warning, ""); }

        public static void LogWarning(object message, Object context) { LogWarning(message); }

        public static void LogError(object message) { Write(message, LogType.Error, ""); }

        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
        }

        private static void Write(object message, LogType type, string stackTrace)
        {
            Application.RaiseLog(message == null ? "Null" : message.ToString(), stackTrace, type);
        }
    }

    public enum UserAuthorization { WebCam = 1 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string streamingAssetsPath { get { return Player.StreamingAssetsPath; } }

        /// <summary>Asks the user; the answer is the one the host set in Player.CameraAuthorized.</summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            return new AsyncOperation { isDone = true };
        }

        public static bool HasUserAuthorization(UserAuthorization mode)
        {
            return mode == UserAuthorization.WebCam && Player.CameraAuthorized;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static void ClearLogListeners() { logMessageReceived = null; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 720;
        public static int height { get; internal set; } = 1280;
        public static bool fullScreen { get; set; } = true;
        /// <summary>The display's own size, which SetResolution does not change.</summary>
        public static Resolution currentResolution { get; internal set; } = new Resolution { width = 720, height = 1280 };

        /// <summary>
        /// The new size shows in width and height at once here, while Unity applies a resolution
        /// change only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return Player.DeviceModel; } }

        public static string operatingSystem { get { return Player.OperatingSystem; } }
    }

    public enum TouchPhase { Began = 0, Moved = 1 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public sealed class Gyroscope
    {
        public bool enabled { get; set; }

        public Quaternion attitude { get { return Player.GyroAttitude; } }
    }

    public static class Input
    {
        /// <summary>Unity's default sensitivity of the mouse axes, which a touch's delta drives.</summary>
        private const float AxisSensitivity = 0.1f;

        public static Gyroscope gyro { get; } = new Gyroscope();

        public static int touchCount { get { return Player.Touches.Length; } }

        public static Touch GetTouch(int index) { return Player.Touches[index]; }

        public static float GetAxis(string axisName)
        {
            if (Player.Touches.Length == 0) return 0f;
            Vector2 delta = Player.Touches[0].deltaPosition;
            switch (axisName)
            {
                case "Mouse X": return delta.x * AxisSensitivity;
                case "Mouse Y": return delta.y * AxisSensitivity;
                // An axis name that is not set up gives 0 here, while Unity throws an
                // ArgumentException.
                default: return 0f;
            }
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            try
            {
                // System.Text.Json also fills public properties and skips private [SerializeField]
                // fields, the reverse of what Unity's JsonUtility does.
                return JsonSerializer.Deserialize<T>(json, Options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }

    /// <summary>The Android bridge: the activity's Call goes to the host's Player.ActivityCall.</summary>
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string ClassName;

        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }

        public T GetStatic<T>(string fieldName)
        {
            if (ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("currentActivity");
            throw new InvalidOperationException("No static field " + fieldName + " on " + ClassName);
        }

        /// <summary>
        /// Calls on any object other than the activity do nothing here, where Unity would run the
        /// Java method.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            if (ClassName == "currentActivity") Player.ActivityCall?.Invoke(methodName, args ?? new object[0]);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>At the end of the frame the current scene's objects end and sceneLoaded is raised.</summary>
        public static void LoadScene(string sceneName) { Player.LoadScene(sceneName); }

        internal static void RaiseLoaded(string name)
        {
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }

        internal static void ClearListeners() { sceneLoaded = null; }
    }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
