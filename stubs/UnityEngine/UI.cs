// Stand-in for the Unity engine's UI: UnityEngine.EventSystems (UIBehaviour, pointer data and handler
// interfaces), UnityEngine.UI (graphics, text and mesh effects over a vertex helper) and
// UnityEngine.Events. The host delivers the pointer events; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>
    /// Built here with no event system, whereas the engine's PointerEventData constructor takes an
    /// EventSystem.
    /// </summary>
    public class PointerEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        public Vector2 position { get; set; }

        public InputButton button { get; set; }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        private static readonly Material sDefaultMaterial = new Material { name = "Default UI Material" };

        private Material mMaterial;

        /// <summary>
        /// The assigned material, or the shared default while none is assigned or it was destroyed.
        /// </summary>
        public virtual Material material
        {
            get { return mMaterial != null ? mMaterial : sDefaultMaterial; }
            set { mMaterial = value; }
        }

        /// <summary>
        /// The nearest Canvas on this object or above it.
        /// </summary>
        public Canvas canvas
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var found = t.GetComponent<Canvas>();
                    if (found != null)
                        return found;
                }
                return null;
            }
        }

        protected bool useLegacyMeshGeneration { get; set; }

        /// <summary>
        /// Adds nothing in this stub, unlike the engine's Graphic, which fills the helper with a
        /// quad covering its rect.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>
    /// Carries only a position, unlike the engine's UIVertex, which also holds colour, normal,
    /// tangent and texture coordinates.
    /// </summary>
    public struct UIVertex
    {
        public Vector3 position;
    }

    /// <summary>
    /// Quads of 4 vertices drawn as the 2 triangles (0, 1, 2) and (2, 3, 0).
    /// </summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> mVertices = new List<UIVertex>();
        private readonly List<int> mIndices = new List<int>();

        public int currentVertCount
        {
            get { return mVertices.Count; }
        }

        public int currentIndexCount
        {
            get { return mIndices.Count; }
        }

        /// <summary>
        /// How the host fills the mesh, as the engine's text generator would.
        /// </summary>
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = mVertices.Count;
            mVertices.AddRange(verts);
            mIndices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = mVertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            mVertices[i] = vertex;
        }

        /// <summary>
        /// One vertex for each index: 6 for each quad.
        /// </summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int index in mIndices)
                stream.Add(mVertices[index]);
        }

        public void Clear()
        {
            mVertices.Clear();
            mIndices.Clear();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private UnityAction mCalls;

        public void AddListener(UnityAction call) { mCalls += call; }

        public void Invoke()
        {
            if (mCalls != null)
                mCalls();
        }
    }

    public class UnityEvent<T0>
    {
        private UnityAction<T0> mCalls;

        public void AddListener(UnityAction<T0> call) { mCalls += call; }

        public void Invoke(T0 arg0)
        {
            if (mCalls != null)
                mCalls(arg0);
        }
    }

    public class UnityEvent<T0, T1>
    {
        private UnityAction<T0, T1> mCalls;

        public void AddListener(UnityAction<T0, T1> call) { mCalls += call; }

        public void Invoke(T0 arg0, T1 arg1)
        {
            if (mCalls != null)
                mCalls(arg0, arg1);
        }
    }
}
