// Stand-in for the Unity engine (UnityEngine Debug, Application, PlayerPrefs, Screen, Input, SystemInfo, attributes): plain state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        WP8Player = 20
    }

    public static class Application
    {
        /// <summary>
        /// Settable and Android by default in this stub, while Unity's Application.platform is
        /// read-only and reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        /// <summary>
        /// Always true in this stub, while in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isWebPlayer
        {
            get { return platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer; }
        }

        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-persistent")).FullName; }
        }

        public static bool runInBackground { get; set; }

        public static void LoadLevel(string name)
        {
            EngineLoop.RequestLevel(name);
        }

        // The level is asked for at once; the operation is done.
        public static AsyncOperation LoadLevelAsync(string name)
        {
            EngineLoop.RequestLevel(name);
            return new AsyncOperation { isDone = true };
        }

        /// <summary>
        /// Only logs the URL in this stub, while Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        public static void ExternalEval(string script)
        {
            Debug.Log("ExternalEval " + script);
        }

        /// <summary>
        /// Only logs in this stub, while Unity closes the running player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Quit");
        }
    }

    // In memory only.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetString(string key, string value) => values[key] = value;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 in this stub, while Unity reports the real screen size.
        /// </summary>
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum LocationServiceStatus
    {
        Stopped,
        Initializing,
        Failed
    }

    public struct LocationInfo
    {
        public float latitude { get; }

        public float longitude { get; }

        public float altitude { get; }

        public float horizontalAccuracy { get; }

        public double timestamp { get; }
    }

    // No device: the user has not enabled the location, and starting it fails.
    public sealed class LocationService
    {
        public bool isEnabledByUser
        {
            get { return false; }
        }

        public LocationServiceStatus status { get; private set; }

        public LocationInfo lastData
        {
            get { return new LocationInfo(); }
        }

        public void Start()
        {
            this.status = LocationServiceStatus.Failed;
        }

        public void Stop()
        {
            this.status = LocationServiceStatus.Stopped;
        }
    }

    public static class Input
    {
        public static LocationService location { get; } = new LocationService();

        public static float GetAxis(string axisName) => 0f;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }

        public static string deviceModel
        {
            get { return RuntimeInformation.OSDescription; }
        }
    }

    public static class Types
    {
        public static Type GetType(string typeName, string assemblyName)
        {
            Type t = Type.GetType(typeName + ", " + assemblyName);
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = t ?? a.GetType(typeName);
            }
            return t;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped in this stub, while Unity keeps it in the attribute's header
        /// field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }
}
