// Stand-in for the game engine and the phone: time, logging, application, prefs, input, GPS and assets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Device.Frame sets this to the same value as unscaledDeltaTime, so there is no time scale
        /// here, unlike Unity, where deltaTime is scaled by Time.timeScale.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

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

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // This is always Android here, whatever the host, while Unity reports the platform the
            // player actually runs on.
            get { return RuntimePlatform.Android; }
        }

        public static bool isPlaying
        {
            // This is always true here; in Unity it is false in the editor outside play mode.
            get { return true; }
        }

        public static void Quit()
        {
            // Unity shuts the player down; here the call only sets the flag that ends the loop in
            // Device.Run, which then saves the prefs.
            Console.WriteLine("(application quits)");
            Device.quitting = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("(opens url) " + url);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("(phone vibrates)");
        }
    }

    /// <summary>
    /// Kept in the file that the setting PLAYERPREFS_FILE names (default game.prefs), one "key type value" a line.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        internal static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "game.prefs"; }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split('\t');
                            string value = Uri.UnescapeDataString(parts[2]);
                            values[Uri.UnescapeDataString(parts[0])] = parts[1] == "f" ? float.Parse(value, CultureInfo.InvariantCulture)
                                : parts[1] == "i" ? int.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                        }
                    }
                }
                return values;
            }
        }

        internal static void Reload()
        {
            values = null;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(pair => Uri.EscapeDataString(pair.Key) + "\t"
                + (pair.Value is float ? "f" : pair.Value is int ? "i" : "s") + "\t"
                + Uri.EscapeDataString(Convert.ToString(pair.Value, CultureInfo.InvariantCulture))));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped here, whereas Unity's RangeAttribute keeps them in its min and
        /// max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type requiredType;

        public RequireComponent(Type requiredType)
        {
            this.requiredType = requiredType;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    /// <summary>
    /// A named blank image: the art itself is not part of the stand-in.
    /// </summary>
    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
    }

    /// <summary>
    /// Screen points are world points on the stand-in's screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public enum KeyCode
    {
        A, D, S, W,
        UpArrow, DownArrow, RightArrow, LeftArrow
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum LocationServiceStatus
    {
        Stopped,
        Initializing,
        Running,
        Failed
    }

    public struct LocationInfo
    {
        internal LocationInfo(float latitude, float longitude, double timestamp)
        {
            this.latitude = latitude;
            this.longitude = longitude;
            this.timestamp = timestamp;
        }

        public float latitude { get; }
        public float longitude { get; }

        /// <summary>
        /// Seconds since 1970.
        /// </summary>
        public double timestamp { get; }
    }

    /// <summary>
    /// The phone's GPS: running once started and a fix is known; fixes come from the device's "gps" command.
    /// </summary>
    public class LocationService
    {
        private bool hasFix;

        public bool isEnabledByUser
        {
            // This is always true here, while Unity reports whether the user allowed location
            // access on the device.
            get { return true; }
        }

        public LocationServiceStatus status { get; private set; }

        public LocationInfo lastData { get; private set; }

        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
        {
            // Unlike Unity, the status never becomes Failed here: without a fix it stays
            // Initializing until a gps command calls Fix.
            status = hasFix ? LocationServiceStatus.Running : LocationServiceStatus.Initializing;
        }

        public void Stop()
        {
            status = LocationServiceStatus.Stopped;
        }

        internal void Fix(float latitude, float longitude)
        {
            hasFix = true;
            lastData = new LocationInfo(latitude, longitude, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0);
            if (status == LocationServiceStatus.Initializing)
            {
                status = LocationServiceStatus.Running;
            }
        }
    }

    public static class Input
    {
        internal static readonly Dictionary<KeyCode, float> heldUntil = new Dictionary<KeyCode, float>();
        internal static readonly Queue<Touch[]> touchFrames = new Queue<Touch[]>();

        public static LocationService location { get; internal set; } = new LocationService();

        public static Touch[] touches { get; internal set; } = new Touch[0];

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return heldUntil.TryGetValue(key, out float until) && Time.time < until;
        }
    }
}
