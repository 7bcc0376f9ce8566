namespace Assets.Plugins.Collision.GJK
{
    using System.Collections.Generic;
    using UnityEngine;
    using DALRITRO.Basic.FixNum;
    /// <summary>
    /// Support for a convex polyhedron made by extruding a set of 2D points
    /// from height zero up to a given height. The shape is the convex hull
    /// of the stored vertices.
    /// </summary>
    public class GJKPolyhedronSupport : GJKSupport
    {
        /// <summary>
        /// vertices of this shape
        /// </summary>
        /// <remarks>we explicitly declare public because we want to set et/details at run
        /// time and the debugger does not work with properties</remarks>
        public List<FixVec3> vertices = new List<FixVec3>();

        /// <summary>
        /// stored to avoid allocating a new object on every call to support
        /// </summary>
        private FixVec3 bestVert = new FixVec3();

        /// <summary>
        /// Creates a simple poly from geometry descriptions.
        /// </summary>
        /// <param name="points">points in no particular order.</param>
        public GJKPolyhedronSupport(List<FixVec2> points, Fix height)
        {
            // Each 2D point yields a base vertex at Y 0 and a top vertex at Y height, so n points
            // give 2n vertices. The point's Y maps to Z.
            for(int i = 0; i < points.Count; i++) {
                vertices.Add(new FixVec3(points[i].X, 0, points[i].Y));
                vertices.Add(new FixVec3(points[i].X, height, points[i].Y));
            }
        }

        /// <summary>
        /// Finds the vertex in vertices furthest in the given direction.
        /// It is the support for a convex poly hedron
        /// </summary>
        /// <param name="direction">normalized direction</param>
        /// <returns>the vertex in vertices furthest along direction</returns>
        public override FixVec3 support(FixVec3 direction)
        {
            // Starting at the lowest value lets the first vertex win unless its dot is exactly
            // MinValue. With no vertices, the stored bestVert is returned unchanged.
            Fix bestDot = Fix.MinValue;

            foreach (FixVec3 vert in vertices)
            {
                Fix dot = vert.Dot(direction);

                // Strict comparison keeps the earliest vertex in the list when dots tie.
                if (dot > bestDot)
                {
                    // bestVert persists between calls, so a later call on an empty list returns
                    // the last result.
                    bestVert = vert;
                    bestDot = dot;
                }
            }

            return bestVert;
        }
    }
} // end namespace
