/*
 * A circle shape for the separating-axis checks. It keeps its cached squared radius and its
 * axis-aligned bounds, a square of side 2r around the center, in step with its center and radius.
 */
using DALRITRO.Basic.FixNum;
using UnityEngine;

namespace Plugins.Collision.SeparatingAxis
{
    public class Circle : Shape
    {
        private Fix mRadius;

        /// <summary>
        /// Cached whenever the radius is set.
        /// </summary>
        private Fix mRadiusSquared;

        /// <summary>
        /// E.g. center (5, 5) and radius 2 give bounds X 3, Y 3, width and height 4, and a squared
        /// radius of 4.
        /// </summary>
        public Circle(FixVec2 center, Fix radius)
        {
            mCenter = center;
            mRadius = radius;
            mRadiusSquared = mRadius * mRadius;

            mBounds.X = mCenter.x - mRadius;
            mBounds.Y = mCenter.y - mRadius;
            mBounds.Width = radius * 2;
            mBounds.Height = radius * 2;
            ShapeType = ShapeType.Circle;
        }

        /// <summary>
        /// Only the bounds corner moves, since the bounds size depends on the radius alone.
        /// </summary>
        public override void updatePosition(FixVec2 pos)
        {
            Center = pos;
            mBounds.X = mCenter.x - mRadius;
            mBounds.Y = mCenter.y - mRadius;
        }

        /// <summary>
        /// Recomputes the bounds corner from the center. This is needed after assigning Center
        /// directly, because that setter in Shape leaves the bounds untouched.
        /// </summary>
        public void updateBounds()
        {
            mBounds.X = mCenter.x - mRadius;
            mBounds.Y = mCenter.y - mRadius;
        }

        public Fix Radius
        {
            get { return mRadius; }
            set
            {
                mRadius = value;
                mRadiusSquared = mRadius * mRadius;
                mBounds.X = mCenter.x - mRadius;
                mBounds.Y = mCenter.y - mRadius;
                mBounds.Width = mRadius * 2;
                mBounds.Height = mRadius * 2;

            }
        }

        /// <summary>
        /// Gets or sets the radius squared.
        /// </summary>
        /// <value>The radius squared.</value>
        public Fix RadiusSquared
        {
            get { return mRadiusSquared; }
            // Setting this changes neither Radius nor Bounds, yet circlePolygonCollisionNoSAT
            // compares edge distances against this value.
            set { mRadiusSquared = value; }
        }
    }
}
