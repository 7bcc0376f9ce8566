/*
 * Defines a quadtree node that owns a bounding rectangle, a list of stored objects and four child
 * slots addressed by compass direction. Assigning a non-null child through the indexer also sets
 * that child's Parent, which links the tree in both directions. Public read-only views expose the
 * children and objects to callers. QuadObject is the base type for stored items and returns null
 * from its overridable shape accessor by default.
 */
namespace Plugins.Collision
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System;
    using UnityEngine;
    using Assets.Plugins.SC.Basic.FixNum;
    using DALRITRO.Basic.FixNum;

    public class QuadNode<T>where T : QuadObject
    {
        /// <summary>
        /// The child nodes.
        /// </summary>
        private QuadNode<T>[] _nodes = new QuadNode<T>[4];

        /// <summary>
        /// The objects in this quadtree node.
        /// </summary>
        internal List<T> quadObjects = new List<T>();

        public ReadOnlyCollection<QuadNode<T>> Nodes;

        public ReadOnlyCollection<T> Objects;

        /// <summary>
        /// Returns the parent node, or null if this is the root node.
        /// </summary>
        public QuadNode<T> Parent { get; internal set; }

        /// <summary>
        /// Accessor to the child nodes.
        /// </summary>
        /// <param name="direction">The direction that relative to the quad</param>
        /// <returns>The child node or null if none exists.</returns>
        public QuadNode<T> this[Direction direction]
        {
            get
            {
                // Slot order is fixed as NW 0, NE 1, SW 2, SE 3; any other Direction value reads
                // as null.
                switch (direction)
                {
                    case Direction.NW:
                        return _nodes[0];
                    case Direction.NE:
                        return _nodes[1];
                    case Direction.SW:
                        return _nodes[2];
                    case Direction.SE:
                        return _nodes[3];
                    default:
                        return null;
                }
            }
            set
            {
                switch (direction)
                {
                    case Direction.NW:
                        _nodes[0] = value;
                        break;
                    case Direction.NE:
                        _nodes[1] = value;
                        break;
                    case Direction.SW:
                        _nodes[2] = value;
                        break;
                    case Direction.SE:
                        _nodes[3] = value;
                        break;
                }
                // Assigning null empties the slot but leaves the removed child's Parent pointing
                // at this node.
                if (value != null)
                {
                    value.Parent = this;
                }
            }
        }

        /// <summary>
        /// The quad's bounding rectangle.
        /// </summary>
        public FixRect Bounds { get; internal set; }

        public QuadNode(FixRect bounds)
        {
            Bounds = bounds;


            // The wrappers sit over the same array and list rather than copies, so later changes
            // to children or objects show through them.
            Nodes = new ReadOnlyCollection<QuadNode<T>>(_nodes);
            Objects = new ReadOnlyCollection<T>(quadObjects);
       }

        public QuadNode(Fix x, Fix y, Fix width, Fix height)
            : this(new FixRect(x, y, width, height))

        {
        }

        /// <summary>
        /// Only the NW slot is checked, so a node whose other slots are filled while NW is null
        /// reports false.
        /// </summary>
        public bool HasChildNodes()
        {
            return this._nodes[0] != null;
        }
    }

    [Serializable]
    public class QuadObject
        {
        public QuadObject()
        {
        }

        /// <summary>
        /// Callers get null unless a subclass overrides this to return its separating-axis shape.
        /// </summary>
        public virtual Plugins.Collision.SeparatingAxis.Shape getShape()
        {
            return null;
        }
    }
}
