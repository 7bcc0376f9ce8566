// Stand-in for the Unity engine: input, time, screen, logging, resources, physics queries, UI
// geometry and the attributes the scripts carry. Where the engine would read a device, the host
// sets the value for the frame. The engine itself is not rebuilt.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public static class Input
    {
        /// <summary>
        /// Set by the host for the frame.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// The axis values for the frame, set by the host.
        /// </summary>
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0;
        }
    }

    public static class Time
    {
        private static readonly Stopwatch sClock = Stopwatch.StartNew();

        public static float realtimeSinceStartup
        {
            get { return (float)sClock.Elapsed.TotalSeconds; }
        }

        /// <summary>
        /// Set by the host for the frame.
        /// </summary>
        public static float deltaTime { get; set; }
    }

    public static class Screen
    {
        static Screen()
        {
            width = 1920;
            height = 1080;
        }

        public static int width { get; set; }

        public static int height { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Resources
    {
        /// <summary>
        /// An asset named after the file that lies at this path, without its extension, under the
        /// Resources folder beside the program; null when there is none.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var folder = Path.GetDirectoryName(file);
            if (!Directory.Exists(folder) || Directory.GetFiles(folder, Path.GetFileName(file) + ".*").Length == 0)
                return null;
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileName(file);
            return asset;
        }
    }

    /// <summary>
    /// The stand-in has no colliders, so every raycast misses.
    /// </summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public struct LayerMask
    {
        private static readonly string[] sBuiltinLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Only the engine's built-in layers exist; any other name gives -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(sBuiltinLayers, layerName);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// For an overlay canvas: the screen point less the rect's position.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public static class UISystemProfilerApi
    {
        public static void AddMarker(string name, Object obj)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }

        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    /// <summary>
    /// AddComponent adds the named component first when the object has none.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
