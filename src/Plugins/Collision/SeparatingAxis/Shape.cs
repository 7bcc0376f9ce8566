/*
 * Base class for the collision shapes. It holds the center, the axis-aligned bounds and a height
 * as Fix values, plus the ShapeType tag that SeparatingAxisChecker and QuadTree2 switch on to pick
 * a test.
 */
using System.Text;
using DALRITRO.Basic.FixNum;
using UnityEngine;
using System;
using Assets.Plugins.SC.Basic.FixNum;

namespace Plugins.Collision.SeparatingAxis
{
    [Serializable]
    public class Shape
    {
        [SerializeField]
        protected FixVec2 mCenter;

        [SerializeField]
        protected FixRect mBounds;

        [SerializeField]
        protected Fix mHeight;

        public Shape()
        {
        }

        /// <summary>
        /// Read-only here; subclasses keep mBounds up to date themselves.
        /// </summary>
        public FixRect Bounds
        {
            get { return mBounds; }
        }

        /// <summary>
        /// Setting Center moves neither the bounds nor any polygon points; updatePosition in a
        /// subclass does that.
        /// </summary>
        public FixVec2 Center
        {
            get { return mCenter; }
            set { mCenter = value; }
        }

        public Fix Height
        {
            get { return mHeight; }
            set { mHeight = value; }
        }

        /// <summary>
        /// Does nothing here; Circle and Polygon override it to move the center and bounds
        /// together.
        /// </summary>
        public  virtual void updatePosition(FixVec2 pos)
        {
        }

        /// <summary>
        /// Set by the Circle and Polygon constructors.
        /// </summary>
        public ShapeType ShapeType { get; set; }

        public string GetDebugProperty()
        {
            StringBuilder sb=new StringBuilder();
            sb.AppendFormat("ShapeType:{0}, Center:{1}, Bounds:{2}",
    this.ShapeType.ToString(),
    this.Center.ToString(),
    this.Bounds.ToString()
);





            return sb.ToString();
        }


    }
}
