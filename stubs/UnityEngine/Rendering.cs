// Stand-in for the Unity engine: materials, textures, renderers, particles, cameras, lights, lightmaps
// and the immediate drawing calls. Nothing is drawn: GL, Gizmos, command buffers and camera renders
// only record what they were given, so that it can be read back. The engine itself is not rebuilt.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Holds named float, colour and texture properties; ints are kept as floats, as in the engine.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> mProperties;

        /// <summary>
        /// A material with no shader: it has the properties that are set on it.
        /// </summary>
        public Material()
        {
            mProperties = new Dictionary<string, object>();
        }

        public Material(Material source)
        {
            name = source.name;
            mProperties = new Dictionary<string, object>(source.mProperties);
        }

        internal override Object clone()
        {
            return new Material(this);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public bool HasProperty(string name)
        {
            return mProperties.ContainsKey(name);
        }

        public void SetInt(string name, int value) { mProperties[name] = (float)value; }
        public void SetFloat(string name, float value) { mProperties[name] = value; }
        public void SetColor(string name, Color value) { mProperties[name] = value; }
        public void SetTexture(string name, Texture value) { mProperties[name] = value; }

        public int GetInt(string name) { return (int)get<float>(name); }
        public float GetFloat(string name) { return get<float>(name); }
        public Color GetColor(string name) { return get<Color>(name); }

        private T get<T>(string name)
        {
            object value;
            return mProperties.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }

        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
    }

    public enum RenderTextureReadWrite
    {
        Default = 0,
    }

    /// <summary>
    /// Released temporaries go back to a pool and are handed out again; the stand-in's callers all
    /// ask for one size, so the pool does not sort them by size.
    /// </summary>
    public class RenderTexture : Texture
    {
        private static readonly Stack<RenderTexture> sPool = new Stack<RenderTexture>();

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing)
        {
            return sPool.Count > 0 ? sPool.Pop() : new RenderTexture();
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            sPool.Push(temp);
        }
    }

    /// <summary>
    /// Reading material or materials hands out this renderer's own copies the first time, as the
    /// engine does; sharedMaterial is what was assigned.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] mMaterials = new Material[0];
        private bool mInstanced;

        public Material sharedMaterial
        {
            get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
            set
            {
                mMaterials = new[] { value };
                mInstanced = false;
            }
        }

        public Material material
        {
            get
            {
                var own = materials;
                return own.Length > 0 ? own[0] : null;
            }
        }

        public Material[] materials
        {
            get
            {
                if (!mInstanced)
                {
                    mInstanced = true;
                    for (int i = 0; i < mMaterials.Length; i++)
                        mMaterials[i] = mMaterials[i] == null ? null : new Material(mMaterials[i]);
                }
                return (Material[])mMaterials.Clone();
            }
        }

        public int lightmapIndex { get; set; }

        public Vector4 lightmapScaleOffset { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor { get; set; }

        public Color endColor { get; set; }
    }

    public class ParticleSystem : Component
    {
        private Color mStartColor = Color.white;

        /// <summary>
        /// A copy of the module still writes through to its particle system.
        /// </summary>
        public struct MainModule
        {
            private readonly ParticleSystem mSystem;

            internal MainModule(ParticleSystem system)
            {
                mSystem = system;
            }

            public Color startColor
            {
                get { return mSystem.mStartColor; }
                set { mSystem.mStartColor = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }

        public void Stop() { isPlaying = false; }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
    }

    public class Camera : Behaviour
    {
        private const float kFieldOfView = 60;

        private readonly List<(CameraEvent evt, CommandBuffer buffer)> mCommandBuffers = new List<(CameraEvent evt, CommandBuffer buffer)>();

        public Camera()
        {
            orthographicSize = 5;
            nearClipPlane = 0.3f;
            cullingMask = -1;
            clearFlags = CameraClearFlags.Skybox;
        }

        /// <summary>
        /// The first enabled camera on an active object tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.all)
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy)
                        continue;
                    var camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                        return camera;
                }
                return null;
            }
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; }
        public float nearClipPlane { get; set; }
        public int cullingMask { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public Color backgroundColor { get; set; }
        public float depth { get; set; }
        public bool allowDynamicResolution { get; set; }
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public bool useOcclusionCulling { get; set; }
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// How often Render was called; nothing is drawn.
        /// </summary>
        public int renderCount { get; private set; }

        /// <summary>
        /// A ray from the screen point: parallel rays for an orthographic camera, rays from the
        /// camera's position through the 60° view otherwise.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float halfHeight = Screen.height / 2f;
            float dx = (pos.x - Screen.width / 2f) / halfHeight;
            float dy = (pos.y - halfHeight) / halfHeight;
            var rotation = transform.localRotation;
            var right = rotation * Vector3.right;
            var up = rotation * Vector3.up;
            var forward = rotation * Vector3.forward;
            if (orthographic)
                return new Ray(transform.position + (right * dx + up * dy) * orthographicSize, forward);
            float tan = Mathf.Tan(kFieldOfView / 2 * Mathf.Deg2Rad);
            return new Ray(transform.position, forward + (right * dx + up * dy) * tan);
        }

        /// <summary>
        /// Copies the other camera's settings and places this camera where it is.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            nearClipPlane = other.nearClipPlane;
            cullingMask = other.cullingMask;
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            depth = other.depth;
            allowDynamicResolution = other.allowDynamicResolution;
            allowHDR = other.allowHDR;
            allowMSAA = other.allowMSAA;
            useOcclusionCulling = other.useOcclusionCulling;
            targetTexture = other.targetTexture;
            transform.position = other.transform.position;
            transform.localRotation = other.transform.localRotation;
        }

        public void Render()
        {
            renderCount++;
        }

        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer)
        {
            mCommandBuffers.Add((evt, buffer));
        }

        public void RemoveCommandBuffer(CameraEvent evt, CommandBuffer buffer)
        {
            mCommandBuffers.Remove((evt, buffer));
        }

        public void RemoveAllCommandBuffers()
        {
            mCommandBuffers.Clear();
        }

        public CommandBuffer[] GetCommandBuffers(CameraEvent evt)
        {
            return mCommandBuffers.FindAll(pair => pair.evt == evt).ConvertAll(pair => pair.buffer).ToArray();
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public CanvasGroup()
        {
            interactable = true;
            blocksRaycasts = true;
        }

        public bool interactable { get; set; }

        public bool blocksRaycasts { get; set; }
    }

    public enum LightShadows
    {
        None = 0,
        Soft = 2,
    }

    public class Light : Behaviour
    {
        public Light()
        {
            intensity = 1;
            shadows = LightShadows.Soft;
        }

        public float intensity { get; set; }

        public LightShadows shadows { get; set; }
    }

    /// <summary>
    /// Records each vertex with the primitive mode and the colour current when it was given.
    /// </summary>
    public static class GL
    {
        public const int LINES = 1;
        public const int LINE_STRIP = 2;

        private static int sMode;
        private static UnityEngine.Color sColor = UnityEngine.Color.white;

        public static readonly List<(int mode, UnityEngine.Color color, Vector3 vertex)> drawnVertices = new List<(int mode, UnityEngine.Color color, Vector3 vertex)>();

        public static void Begin(int mode) { sMode = mode; }
        public static void End() { }
        public static void Color(UnityEngine.Color c) { sColor = c; }
        public static void Vertex(Vector3 v) { drawnVertices.Add((sMode, sColor, v)); }
        public static void Vertex3(float x, float y, float z) { Vertex(new Vector3(x, y, z)); }
    }

    /// <summary>
    /// Records each wire cube with the colour current when it was given.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static readonly List<(Color color, Vector3 center, Vector3 size)> drawnWireCubes = new List<(Color color, Vector3 center, Vector3 size)>();

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
            drawnWireCubes.Add((color, center, size));
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public enum LightmapsMode
    {
        NonDirectional = 0,
    }

    public class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; }

        public static LightmapsMode lightmapsMode { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum CameraEvent
    {
        AfterForwardOpaque = 4,
    }

    /// <summary>
    /// Records the renderers it was asked to draw, with their materials.
    /// </summary>
    public class CommandBuffer
    {
        public readonly List<(Renderer renderer, Material material)> drawnRenderers = new List<(Renderer renderer, Material material)>();

        public string name { get; set; }

        public void DrawRenderer(Renderer renderer, Material material)
        {
            drawnRenderers.Add((renderer, material));
        }

        public void Clear()
        {
            drawnRenderers.Clear();
        }

        public void Release()
        {
            drawnRenderers.Clear();
        }
    }
}
