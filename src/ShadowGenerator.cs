/*
 * Draws ground shadows for registered objects. A second camera follows the main camera and,
 * through a command buffer, renders the active "body" renderers of each nearby registered object
 * with a tinted copy of shadowMat into a temporary render texture. The main camera then draws
 * shadowQuad, which samples that texture, after its opaque pass. Objects enter through the static
 * registry, shared by every instance, or through DefaultRenderObj at Start. Each LateUpdate moves
 * the camera and quad, recomputes which objects are in range, rebuilds the command buffer only
 * when membership or alpha changed, and renders the shadow camera by hand.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
public class ShadowGenerator : MonoBehaviour
{
    public static readonly string shadowGeneratorPath = "scenecommon/prefab/ShadowGenerator";

    /// <summary>
    /// Static, so registrations outlive any one generator. AddRenderObject ignores duplicates, and
    /// OnDisable empties the list for every instance.
    /// </summary>
    static public LinkedList<GameObject> renderObject = new LinkedList<GameObject>();
    /// <summary>
    /// Per-object draw state. Each entry owns its own material copy so it can carry its own shadow
    /// alpha, and entries are pooled rather than discarded.
    /// </summary>
    private class RenderObject
    {
        public GameObject obj;
        public GameObject body;
        public Renderer[] bodyRenderer;
        public Material mat;
        /// <summary>
        /// Starts at 1. DecideRenderList overwrites it with the body's _Opacity, or with 0 when
        /// there is none.
        /// </summary>
        public float alpha = 1;
    }
    [HideInInspector]
    public Camera shadowCamera;
    private Camera bindingCamera;
    [HideInInspector]
    public Material shadowMat;
    [HideInInspector]
    public Material blurMat;
    private CommandBuffer shadowCommandBuffer;
    private CommandBuffer mainShadowCommandBuffer;
    [HideInInspector]
    public RenderTexture textureOrginal;
    [HideInInspector]
    public GameObject shadowQuadObj;
    [HideInInspector]
    public MeshRenderer shadowQuad;
    public float distance = 50;
    public List<GameObject> DefaultRenderObj = new List<GameObject>();
    /// <summary>
    /// Allowed z offset of an object from the shadow quad, inclusive. With (-5, 15), an object 12
    /// units beyond the quad is drawn and one 6 units before it is not.
    /// </summary>
    public Vector2 maxRenderVerticalRange = new Vector2(-5, 15);
    /// <summary>
    /// Pool of entries taken out of RenderList. Their materials stay alive for reuse and are
    /// destroyed in OnDisable.
    /// </summary>
    private LinkedList<RenderObject> RenderCacheList = new LinkedList<RenderObject>();
    private LinkedList<RenderObject> RenderList = new LinkedList<RenderObject>();
    private Vector3 shadowQuadPosition = new Vector3();
    private Color shadowColor = Color.black;
    private bool hasStarted;
    [Range(0, 80)]
    public float ShadowDirectionScaleX = 15;
    [Range(0, 80)]
    public float ShadowDirectionScaleZ = 30;
    [Range(0, 3)]
    public float ShadowStrength = 1;

    public static void AddRenderObject(GameObject obj)
    {
        if (!renderObject.Contains(obj))
        {
            renderObject.AddLast(obj);
        }
    }

    public static void RemoveRenderObject(GameObject obj)
    {
        renderObject.Remove(obj);
    }

    void OnDisable()
    {
        if (shadowCamera != null)
        {
            shadowCamera.RemoveAllCommandBuffers();
            shadowCamera.targetTexture = null;
        }
        if (textureOrginal != null)
        {
            // The texture came from GetTemporary, so it is returned to the pool, which may hand it
            // out again.
            RenderTexture.ReleaseTemporary(textureOrginal);
            textureOrginal = null;
        }
        if (shadowCommandBuffer != null)
        {
            shadowCommandBuffer.Release();
            shadowCommandBuffer = null;
        }
        if (mainShadowCommandBuffer != null)
        {
            if (Camera.main != null)
            {
                // Removes only this generator's buffer; other scripts' buffers stay on the main
                // camera.
                Camera.main.RemoveCommandBuffer(CameraEvent.AfterForwardOpaque, mainShadowCommandBuffer);
            }
            mainShadowCommandBuffer.Release();
            mainShadowCommandBuffer = null;
        }
        // Both lists' materials were made with new Material, so they are destroyed here before the
        // lists are emptied.
        var next = RenderList.First;
        while (next != null)
        {
            var nextNext = next.Next;
            DestroyImmediate(next.Value.mat);
            next = nextNext;
        }
        RenderList.Clear();
        next = RenderCacheList.First;
        while (next != null)
        {
            var nextNext = next.Next;
            DestroyImmediate(next.Value.mat);
            next = nextNext;
        }
        RenderCacheList.Clear();
        // This also drops registrations made by other scripts; they must register again after the
        // generator is re-enabled.
        renderObject.Clear();
    }

    private void CopyCamera()
    {
        if (textureOrginal == null)
        {
            int width = Screen.width * 4 / 4;
            int height = Screen.height * 4 / 4;
            // Uses 24-bit depth, ARGB32 colour and 2x anti-aliasing. The texture is taken only
            // when none is held, so repeated calls reuse it.
            textureOrginal = RenderTexture.GetTemporary(width, height, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default, 2);
            textureOrginal.name = "ShadowOriginal";
        }

        if (shadowQuad != null)
        {
            shadowQuad.material.SetTexture("_MainTex", textureOrginal);
            shadowQuad.material.SetTexture("_BlurTex", textureOrginal);
            shadowQuad.material.SetFloat("_AlphaStrength", ShadowStrength);
        }

        if (shadowMat != null)
        {
            shadowMat.SetFloat("_DirectionScaleX", ShadowDirectionScaleX);
            shadowMat.SetFloat("_DirectionScaleZ", ShadowDirectionScaleZ);
        }
        if (blurMat != null)
        {
            // distance is scaled down a thousandfold: the default 50 becomes 0.05.
            blurMat.SetFloat("_Distance", distance * 0.001f);
        }

        if (shadowCamera != null)
        {
            bindingCamera = Camera.main;
            // CopyFrom overwrites every setting with the main camera's, so the shadow camera's own
            // culling mask, clear flags and background colour are saved here and restored
            // afterwards.
            var cullingMask = shadowCamera.cullingMask;
            var clearFlags = shadowCamera.clearFlags;
            var background = shadowCamera.backgroundColor;
            shadowCamera.CopyFrom(bindingCamera);
            shadowCamera.cullingMask = cullingMask;
            shadowCamera.clearFlags = clearFlags;
            shadowCamera.backgroundColor = background;
            shadowCamera.allowDynamicResolution = false;
            shadowCamera.allowHDR = false;
            shadowCamera.allowMSAA = false;
            shadowCamera.useOcclusionCulling = false;
            shadowCamera.depth = 10.0f;
            shadowCamera.targetTexture = textureOrginal;

            // The buffer is attached once and filled later by OnRenderChange. After OnDisable has
            // released it, the next Start makes and attaches a new one.
            if (shadowCommandBuffer == null)
            {
                shadowCommandBuffer = new CommandBuffer();
                shadowCommandBuffer.name = "ShadowGenerator";
                shadowCamera.AddCommandBuffer(CameraEvent.AfterForwardOpaque, shadowCommandBuffer);
            }
        }
        if (mainShadowCommandBuffer == null)
        {
            mainShadowCommandBuffer = new CommandBuffer();
            mainShadowCommandBuffer.name = "MainShadow";
            // The quad is drawn after the main camera's opaque geometry, so the shadow texture is
            // laid over the opaque scene.
            mainShadowCommandBuffer.DrawRenderer(shadowQuad, shadowQuad.material);
            Camera.main.AddCommandBuffer(CameraEvent.AfterForwardOpaque, mainShadowCommandBuffer);
        }
    }

    private void UpdateCamera()
    {
        if (shadowCamera != null && bindingCamera != null)
        {
            shadowCamera.transform.position = bindingCamera.transform.position;
            if (shadowQuadObj != null)
            {
                shadowQuadPosition = shadowCamera.transform.position;
                // Cosine between the view direction and straight down. The 0.001 avoids dividing
                // by zero when the camera looks exactly level.
                float dot = Vector3.Dot(shadowCamera.transform.forward, Vector3.down) + 0.001f;
                // Places the quad where the view ray meets roughly y = 0. A camera at height 16
                // looking straight down travels 16 / 1.001 ≈ 15.98 along the ray, so the quad sits
                // near y = 0.016.
                shadowQuadPosition = shadowCamera.transform.position + shadowCamera.transform.forward * (shadowCamera.transform.position.y / dot);
                shadowQuadObj.transform.position = shadowQuadPosition;
            }
            shadowCamera.transform.localRotation = bindingCamera.transform.localRotation;
            shadowCamera.nearClipPlane = bindingCamera.nearClipPlane;
            shadowCamera.orthographic = bindingCamera.orthographic;
            shadowCamera.orthographicSize = bindingCamera.orthographicSize;
        }
    }

    private bool IsVisibleDis(GameObject obj)
    {
        // Destroyed objects compare equal to null in Unity, so they count as out of range and are
        // dropped from RenderList.
        if (obj == null)
        {
            return false;
        }
        var value = obj.transform.position.z - shadowQuadPosition.z;
        if (value >= maxRenderVerticalRange.x && value <= maxRenderVerticalRange.y)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads _Opacity from the first renderer's material only. Returns 0 when there are no
    /// renderers or the property is missing.
    /// </summary>
    private float GetAlpha(Renderer[] renderers)
    {
        if (renderers != null && renderers.Length > 0)
        {
            var material = renderers[0].material;
            if (material.HasProperty("_Opacity"))
            {
                return material.GetFloat("_Opacity");
            }
        }
        return 0;
    }

    /// <summary>
    /// Rebuilds the whole shadow buffer from RenderList. Entries whose body is missing or destroyed
    /// are skipped, and every renderer of an entry is drawn with that entry's material tinted black
    /// at its alpha.
    /// </summary>
    private void OnRenderChange()
    {
        if (shadowCommandBuffer != null && shadowMat != null)
        {
            shadowCommandBuffer.Clear();
            var next = RenderList.First;
            while (next != null)
            {
                var nextNext = next.Next;
                var body = next.Value.body;
                if (body == null)
                {
                    next = nextNext;
                    continue;
                }
                for (var i = 0; i < next.Value.bodyRenderer.Length; i++)
                {
                    var bodyRenderer = next.Value.bodyRenderer[i];
                    shadowColor.a = next.Value.alpha;
                    next.Value.mat.color = shadowColor;
                    shadowCommandBuffer.DrawRenderer(bodyRenderer, next.Value.mat);
                }
                next = nextNext;
            }
        }
    }

    /// <summary>
    /// Linear search by source object, so an object registered twice still gets only one entry.
    /// </summary>
    private bool Contains(GameObject obj)
    {
        var next = RenderList.First;
        while (next != null)
        {
            var nextNext = next.Next;
            if (obj.Equals(next.Value.obj))
            {
                return true;
            }
            next = nextNext;
        }
        return false;
    }

    /// <summary>
    /// Takes a cached entry if one exists, otherwise makes a new material copy. A reused entry
    /// drops its old body and renderers, so an object without a "body" child draws nothing.
    /// </summary>
    private RenderObject GenerateRenderObj(GameObject obj)
    {
        // A new copy takes shadowMat's values at this moment, while a reused entry keeps its older
        // copy.
        RenderObject res = null;
        if (RenderCacheList.Count == 0)
        {
            res = new RenderObject();
            res.obj = obj;
            res.mat = new Material(shadowMat);
            res.mat.name = "ShadowMat";
        }
        else
        {
            var first = RenderCacheList.First;
            RenderCacheList.RemoveFirst();
            first.Value.obj = obj;
            first.Value.body = null;
            first.Value.bodyRenderer = null;
            res = first.Value;
        }
        var bodyTransform = res.obj.transform.Find("body");
        if (bodyTransform != null) {
            res.body = bodyTransform.gameObject;
            // false leaves out inactive renderers, so children switched off at this point are not
            // drawn for this entry while it stays in the list.
            res.bodyRenderer = bodyTransform.GetComponentsInChildren<Renderer>(false);
        }
        return res;
    }

    /// <summary>
    /// Runs three passes: drop entries that are now out of range or unregistered, add registered
    /// in-range objects not yet listed, then refresh alpha. The buffer is rebuilt only when one of
    /// these passes changed something.
    /// </summary>
    private void DecideRenderList()
    {
        var isRenderChange = false;
        var next = RenderList.First;
        while (next != null)
        {
            // The next node is saved first because Remove detaches this node and clears its Next
            // link.
            var nextNext = next.Next;
            if (!IsVisibleDis(next.Value.obj) || !renderObject.Contains(next.Value.obj))
            {
                RenderList.Remove(next);
                // The removed node itself moves into the pool. LinkedList allows this only because
                // Remove has already detached it.
                RenderCacheList.AddLast(next);
                isRenderChange = true;
            }
            next = nextNext;
        }
        var linkNext = renderObject.First;
        while (linkNext != null)
        {
            var linkNextNext = linkNext.Next;
            var obj = linkNext.Value;
            if (IsVisibleDis(obj) && !Contains(obj))
            {
                RenderList.AddLast(GenerateRenderObj(obj));
                isRenderChange = true;
            }
            linkNext = linkNextNext;
        }
        next = RenderList.First;
        while (next != null)
        {
            var nextNext = next.Next;
            var nextAlpha = GetAlpha(next.Value.bodyRenderer);
            // Exact float comparison, so any change in _Opacity triggers a rebuild.
            if (!nextAlpha.Equals(next.Value.alpha))
            {
                next.Value.alpha = nextAlpha;
                isRenderChange = true;
            }
            next = nextNext;
        }
        if (isRenderChange)
        {
            OnRenderChange();
        }
    }

    /// <summary>
    /// OnDisable releases the buffers, the texture and the registrations, so enabling the
    /// generator again after Start sets them up anew.
    /// </summary>
    void OnEnable()
    {
        // Unity calls OnEnable before the first Start, so hasStarted keeps that first OnEnable
        // from running setup twice.
        if (hasStarted)
        {
            Start();
        }
    }

    void Start()
    {
        hasStarted = true;
        CopyCamera();
        if (DefaultRenderObj.Count > 0)
        {
            for (var i = 0; i < DefaultRenderObj.Count; i++)
            {
                renderObject.AddLast(DefaultRenderObj[i]);
            }
        }
    }

    void LateUpdate()
    {
        // The camera and quad move first so that range checks use this frame's quad position. The
        // manual Render fills the texture before the main camera draws the quad later in the
        // frame.
        UpdateCamera();
        DecideRenderList();
        if (shadowCamera != null)
        {
            shadowCamera.Render();
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // A square whose side is the range width (y - x), 20 with the defaults, centred on the
        // quad.
        Gizmos.DrawWireCube(shadowQuadPosition, new Vector3(maxRenderVerticalRange.y - maxRenderVerticalRange.x, 1, maxRenderVerticalRange.y - maxRenderVerticalRange.x));
    }
}
