/*
 * A polygon shape for the separating-axis checks, stored as an ordered list of vertices, with
 * Unity z mapped to y. Each builder clears the shape, fills Points, calls BuildEdges and sets
 * Bounds. BuildEdges derives the unit edge directions and also makes Center the average of the
 * vertices. edges keeps one direction per set of parallel sides, and the checker turns each one by
 * 90 degrees to get a test axis. updatePosition moves the points, center and bounds together.
 */
using DALRITRO.Basic.FixNum;
using Assets.Plugins.SC.Basic.FixNum;
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Plugins.Collision.SeparatingAxis
{
    [Serializable]
    public class Polygon : Shape
    {
        [SerializeField]
        public List<FixVec2> Points = new List<FixVec2>();

        /// <summary>
        /// Unit edge directions with parallel ones dropped, so a rectangle keeps two entries and a
        /// two-point segment keeps one.
        /// </summary>
        [SerializeField]
        private List<FixVec2> edges = new List<FixVec2>();

        public Polygon()
        {
            ShapeType = ShapeType.Polygon;
        }

        /// <summary>
        /// Shifts every point and the bounds by the gap between the new and the current Center.
        /// Edge directions stay valid because a shift does not change them.
        /// </summary>
        public override void updatePosition(FixVec2 pos)
        {
            FixVec2 delta = pos - this.Center;
            for (int i = 0; i < Points.Count; i++)
            {
                Points[i] += delta;
            }
            Center = pos;
            mBounds.X += delta.x;
            mBounds.Y += delta.y;
        }

        public List<FixVec2> Edges
        {
            get
            {
                return edges;
            }
        }

        /// <summary>
        /// Also zeroes the center, which BuildEdges depends on because it adds the vertices onto
        /// mCenter.
        /// </summary>
        public void clear()
        {
            Points.Clear();
            edges.Clear();
            mCenter = FixVec2.Zero;
            mBounds = FixRect.Empty;
        }

        /// <summary>
        /// 构建一个四边形
        /// </summary>
        public void createWithStartAndEnd(UnityEngine.Vector3 start, UnityEngine.Vector3 end)
        {
            clear();
            // Treats start and end as opposite corners in the XZ plane. E.g. start (4, 0, 1) and
            // end (1, 0, 3) give bounds X 1, Y 1, width 3, height 2 and points (1,1), (4,1),
            // (4,3), (1,3).
            mBounds.X = FixHelper.Float2Fix(Math.Min(start.x, end.x));
            mBounds.Y = FixHelper.Float2Fix(Math.Min(start.z, end.z));
            mBounds.Width = FixHelper.Float2Fix(Math.Abs(end.x - start.x));
            mBounds.Height = FixHelper.Float2Fix(Math.Abs(end.z - start.z));
            // The points start at the minimum corner and run along +x first. The bounds here are
            // set directly, not through updateBounds.
            Points.Add(new FixVec2(Bounds.X, Bounds.Y));
            Points.Add(new FixVec2(Bounds.X + Bounds.Width, Bounds.Y));
            Points.Add(new FixVec2(Bounds.X + Bounds.Width, Bounds.Y + Bounds.Height));
            Points.Add(new FixVec2(Bounds.X, Bounds.Y + Bounds.Height));
            BuildEdges();
        }

        /// <summary>
        /// A two-point polygon is a segment. BuildEdges stores a single direction for it, and
        /// QuadTree2.FindIntersectNodes walks it cell by cell.
        /// </summary>
        public void initWithPoints(FixVec2 p1, FixVec2 p2)
        {
            clear();
            Points.Add(p1);
            Points.Add(p2);
            BuildEdges();
            updateBounds();
        }
        public void initWithPoints(FixVec2 p1, FixVec2 p2, FixVec2 p3)
        {
            clear();
            Points.Add(p1);
            Points.Add(p2);
            Points.Add(p3);
            BuildEdges();
            updateBounds();
        }
        public void initWithPoints(FixVec2 p1, FixVec2 p2, FixVec2 p3, FixVec2 p4)
        {
            clear();
            Points.Add(p1);
            Points.Add(p2);
            Points.Add(p3);
            Points.Add(p4);
            BuildEdges();
            updateBounds();
        }

        /// <summary>
        /// Takes the Unity x and z of each point and drops y.
        /// </summary>
        public void createWithPoints(UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, UnityEngine.Vector3 p3, UnityEngine.Vector3 p4)
        {
            clear();
            Points.Add(new FixVec2(FixHelper.Float2Fix(p1.x), FixHelper.Float2Fix(p1.z)));
            Points.Add(new FixVec2(FixHelper.Float2Fix(p2.x), FixHelper.Float2Fix(p2.z)));
            Points.Add(new FixVec2(FixHelper.Float2Fix(p3.x), FixHelper.Float2Fix(p3.z)));
            Points.Add(new FixVec2(FixHelper.Float2Fix(p4.x), FixHelper.Float2Fix(p4.z)));
            BuildEdges();
            updateBounds();
        }

        /// <summary>
        /// Updates the bounds.
        /// </summary>
		public void updateBounds()
        {
        	// Scans every point for the smallest and largest x and y; at least one point is
        	// needed.
        	Fix minX = Fix.MaxValue, minZ = Fix.MaxValue, maxX = Fix.MinValue, maxZ = Fix.MinValue;
        	for(int i = 0; i < Points.Count; i++)
        	{
        		if(Points[i].x < minX)
        		{
        			minX = Points[i].x;
        		}
        		if(Points[i].x > maxX)
        		{
        			maxX = Points[i].x;
        		}
        		if(Points[i].y < minZ)
        		{
        			minZ = Points[i].y;
        		}
        		if(Points[i].y > maxZ)
        		{
        			maxZ = Points[i].y;
        		}
        	}
        	mBounds.X = minX;
        	mBounds.Y = minZ;
        	mBounds.Width = maxX - minX;
        	mBounds.Height = maxZ - minZ;
        }

        /// <summary>
        /// Builds the edges.
        /// </summary>
        public void BuildEdges()
        {
            FixVec2 p1;
            FixVec2 p2;
            // Visits each side, joining the last point back to the first. A direction is added
            // only if no stored one has a zero cross product with it, so the opposite sides of a
            // rectangle count once.
            for (int i = 0; i < this.Points.Count; ++i)
            {
                p1 = this.Points[i];
                if (i + 1 >= this.Points.Count)
                {
                    p2 = this.Points[0];
                }
                else
                {
                    p2 = this.Points[(i + 1)];
                }
                var item = p2 - p1;
                item = item.Normalize();
                bool isParallel = false;
                for (int i2 = 0; i2 < this.edges.Count; ++i2)
                {
                    FixVec2 element = this.edges[i2];
                    if (element.Cross(item) == 0)
                    {
                        isParallel = true;
                        break;
                    }
                }
                if (isParallel == false)
                {
                    this.edges.Add(item);
                }
                // Sums the vertices here and divides by their count below, so Center becomes the
                // average of the vertices, e.g. (2, 1) for a 4-by-2 rectangle at the origin. This
                // needs mCenter to be zero first, as clear() leaves it.
                mCenter += p1;
            }
            //记录重心
            mCenter = mCenter / Points.Count;
        }


    }
}
