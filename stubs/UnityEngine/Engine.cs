// Stand-in for the Unity engine: maths types, time, input, logging, application, screen, system info,
// resources and the simple renderer components. Not Unity's code; only what SenseCom's scripts call.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 Scale(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static Vector3 one
        {
            get { return new Vector3() { x = 1, y = 1, z = 1 }; }
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 size
        {
            get { return new Vector2(width, height); }
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        public static Color magenta { get { return new Color(1, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;

        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f, MidpointRounding.ToEven);
        }

        public static int Clamp(int value, int min, int max)
        {
            return Math.Min(Math.Max(value, min), max);
        }
    }

    public static class Time
    {
        /// <summary> The step of the current frame, in seconds, as the host ran it. </summary>
        public static float deltaTime { get; internal set; }

        /// <summary> Game time since the start, in seconds. </summary>
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        RightArrow = 275,
        LeftArrow = 276,
    }

    public static class Input
    {
        /// <summary> True during the frame in which the host pressed the key. </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return Player.KeyDown(key);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Writes to standard output, and LogWarning and LogError only add a text prefix, where
            // Unity sends each message to its log with a log type.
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

    public static class Application
    {
        public static string version
        {
            // A fixed "1.0" here, where Unity returns the application version set in the project's
            // player settings.
            get { return "1.0"; }
        }

        /// <summary> Sends OnApplicationQuit to every behaviour; the player stops unless one called CancelQuit. </summary>
        public static void Quit()
        {
            Player.Quit();
        }

        public static void CancelQuit()
        {
            Player.QuitCancelled = true;
        }

        /// <summary> The browser is the host's: the address is printed. </summary>
        public static void OpenURL(string url)
        {
            // Only prints the address, where Unity opens it in the system's default browser.
            Console.WriteLine("Opening " + url);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        private static Resolution current = new Resolution() { width = 640, height = 480 };

        public static Resolution currentResolution
        {
            get { return current; }
        }

        public static int width
        {
            get { return current.width; }
        }

        public static int height
        {
            get { return current.height; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen argument is ignored, and the stored size is also what
            // currentResolution returns; in Unity, currentResolution reports the display's
            // resolution, not the window's.
            current = new Resolution() { width = width, height = height };
        }
    }

    public enum OperatingSystemFamily
    {
        Other,
        MacOSX,
        Windows,
        Linux
    }

    /// <summary> Read off this machine where .NET can tell; there is no graphics device. </summary>
    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return Environment.MachineName; }
        }

        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                return OperatingSystem.IsWindows() ? OperatingSystemFamily.Windows
                    : OperatingSystem.IsLinux() ? OperatingSystemFamily.Linux
                    : OperatingSystem.IsMacOS() ? OperatingSystemFamily.MacOSX : OperatingSystemFamily.Other;
            }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static string processorType
        {
            get { return RuntimeInformation.ProcessArchitecture + ", " + Environment.ProcessorCount + " cores"; }
        }

        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static string graphicsDeviceName
        {
            // Fixed values here and below, where Unity reports the real graphics device's name,
            // version and memory.
            get { return "None"; }
        }

        public static string graphicsDeviceVersion
        {
            get { return string.Empty; }
        }

        public static int graphicsMemorySize
        {
            get { return 0; }
        }
    }

    public static class Resources
    {
        /// <summary> A Sprite named after the file where Resources/path.png exists beside the program, else null. </summary>
        public static T Load<T>(string path) where T : Object
        {
            // Loads only Sprites and only checks that a png exists beside the program, where Unity
            // loads any asset type from the Resources folders built into the player.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (typeof(T) == typeof(Sprite) && File.Exists(file))
            {
                return (T)(Object)new Sprite() { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Canvas : Behaviour { }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class MeshRenderer : Component
    {
        [SerializeField] private Material instance;

        public Material material
        {
            get { return instance ?? (instance = new Material()); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary> After the current frame, the current scene is destroyed and this one is built. </summary>
        public static void LoadScene(string sceneName)
        {
            Player.RequestScene(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Player.RequestScene(Player.SceneName(sceneBuildIndex));
        }

        public static Scene GetActiveScene()
        {
            return new Scene() { name = Player.ActiveScene };
        }
    }
}
