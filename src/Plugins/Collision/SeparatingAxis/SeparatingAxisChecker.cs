/*
 * Collision tests between Circle and Polygon shapes in Fix fixed-point math, in two groups. The
 * walk tests return a PolygonCollisionResult with one entry for each touching circle or edge,
 * giving the edge direction and, for polygons, the move that puts the circle clear of the edge.
 * The sight tests only answer overlap: they project both shapes onto each polygon edge normal, and
 * for a circle also onto the axis toward the nearest vertex, and any axis with a positive gap
 * proves the shapes apart. LineSegementsIntersect works on Unity Vector2 floats instead.
 */
using System.Collections.Generic;
using Plugins.Collision.SeparatingAxis;
using DALRITRO.Basic.FixNum;
using UnityEngine;

namespace Plugins.Collision.SeparatingAxis
{
    public class SeparatingAxisChecker
    {
        /// <summary>
        /// In both NoSAT tests, Intersect is true exactly when IntersetInfo has at least one entry.
        /// </summary>
        public class PolygonCollisionResult
        {

            public bool Intersect;
            public List<IntersetInfo> IntersetInfo=new List<IntersetInfo>();

            public PolygonCollisionResult()
            {
            }
        }

        /// <summary>
        /// One contact. IntersetEdge is the edge or tangent direction. crossVector is set only by
        /// circlePolygonCollisionNoSAT; the circle-circle test leaves it at its default.
        /// </summary>
        public struct IntersetInfo
        {
            public FixVec2 IntersetEdge;
            public FixVec2 crossVector;
            public bool reversed;
            public Fix dotForward;
        }


        public SeparatingAxisChecker()
        {

        }

        /// <summary>
        /// Expects a to be a Circle, since a is cast with as in both branches. A circle b gets the
        /// circle-circle test, and any other b is cast to Polygon.
        /// </summary>
        public static PolygonCollisionResult walkCollision(Shape a, Shape b)
        {
            if (b.ShapeType == ShapeType.Circle)
            {
                return circleCircleCollisionNoSAT(a as Circle, b as Circle);
            }
            else
            {
                return circlePolygonCollisionNoSAT(a as Circle, b as Polygon);
            }
        }

        /// <summary>
        /// Accepts any pair of shape types; a polygon-circle pair is swapped so the circle comes
        /// first.
        /// </summary>
        public static bool sightCollision(Shape a,Shape b)
        {
            if (a.ShapeType == ShapeType.Circle)
            {
                if (b.ShapeType == ShapeType.Circle)
                {
                    return circleCircleCollisionSAT(a as Circle, b as Circle);
                }
                else
                {
                    return circlePolygonCollisionSAT(a as Circle, b as Polygon);
                }
            }
            else
            {
                if (b.ShapeType == ShapeType.Circle)
                {
                    return circlePolygonCollisionSAT(b as Circle, a as Polygon);
                }
                else
                {
                    return PolygonCollision(a as Polygon, b as Polygon);
                }
            }
        }

        /// <summary>
        /// Treats p→p2 as p + t r and q→q2 as q + u s, and reports a hit when both t and u lie
        /// between 0 and 1.
        /// </summary>
        public static bool LineSegementsIntersect(Vector2 p, Vector2 p2, Vector2 q, Vector2 q2, out Vector2 intersection, bool considerCollinearOverlapAsIntersect = false)
        {
            intersection = new Vector2();

            var r = p2 - p;
            var s = q2 - q;
            var rxs = FixHelper.Cross(r, s);
            var qpxr = FixHelper.Cross(q - p, r);

            // If r x s = 0 and (q - p) x r = 0, then the two lines are collinear.
            if (FixHelper.IsZero(rxs) && FixHelper.IsZero(qpxr))
            {
                if (considerCollinearOverlapAsIntersect)
                {
                    // Collinear segments count only when the flag is set and q lies within p→p2 or
                    // p lies within q→q2, checked by projecting onto r or s.
                    if (0 <= FixHelper.Dot(q - p, r) && FixHelper.Dot(q - p, r) <= FixHelper.Dot(r, r) || 0 <= FixHelper.Dot(p - q, s) && FixHelper.Dot(p - q, s) <= FixHelper.Dot(s, s))
                    {
                        return true;
                    }
                }

                return false;
            }

            // Parallel segments that are not collinear never meet.
            if (FixHelper.IsZero(rxs) && !FixHelper.IsZero(qpxr))
            {
                return false;
            }

            // rxs is non-zero here, since both zero cases returned above. E.g. p (0,0), p2 (2,0),
            // q (1,-1), q2 (1,1) give r (2,0), s (0,2), rxs 4, t = 2 / 4 = 0.5 and u = 2 / 4 =
            // 0.5, so the intersection is (1, 0).
            var t = FixHelper.Cross(q - p, s) / rxs;
            var u = FixHelper.Cross(q - p, r) / rxs;

            if (!FixHelper.IsZero(rxs) && (0 <= t && t <= 1) && (0 <= u && u <= 1))
            {
                intersection = p + t * r;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 求一点到线段的距离和线段相交的单位法线。
        /// </summary>
        /// <param name="p1">线段起点</param>
        /// <param name="p2">线段终点</param>
        /// <param name="pt">测试点</param>
        /// <param name="crossVector">从测试点出发与线段相交的条线段</param>
        /// <returns>测试点到两条线段最短距离的平方-修改返回值为平方，通常用不到开平方操作，开平方开销较大</returns>
        private static Fix FindDistanceToSegment(FixVec2 pt, FixVec2 p1, FixVec2 p2,ref FixVec2 crossVector)
        {
            // u is where the foot of the perpendicular from pt falls along p1→p2, 0 at p1 and 1 at
            // p2.
            Fix x = p2.X - p1.X; // x offset
            Fix y = p2.Y - p1.Y; // y offset
            // A zero-length segment returns 1000000 and leaves crossVector as it was passed in.
            if (x == 0 && y == 0)
            {
                x = pt.X - p1.X;
                y = pt.Y - p1.Y;
                return 1000000;
            }
            // E.g. pt (1, 2), p1 (0, 0), p2 (4, 0) give u = 4 / 16 = 0.25. The nearest point is
            // (1, 0), crossVector becomes (0, -2) and the result is 4.
            Fix u = ((pt.X - p1.X) * x + (pt.Y - p1.Y) * y) / (x * x + y * y);
            // Past an end, the returned distance is measured to that end point, while crossVector
            // still points to the foot on the extended line, p1 + u(p2 - p1).
            if (u < 0)
            {
                x = pt.X - p1.X;
                y = pt.Y - p1.Y;
                FixVec2 outpt = p1 + u * (p2 - p1);
                crossVector = outpt - pt;
            }
            else if (u > 1)
            {
                x = pt.X - p2.X;
                y = pt.Y - p2.Y;
                var outpt = p1 + u * (p2 - p1);
                crossVector = outpt - pt;
            }
            else
            {
                // Closest point is in the middle of the line-segment
                FixVec2 POI = new FixVec2(p1.X + u * x, p1.Y + u * y);
                x = pt.X - POI.X;
                y = pt.Y - POI.Y;
                crossVector = POI - pt; // vector to intersection point
            }
            return x * x + y * y;
        }

        /// <summary>
        /// 无分离定理圆和圆碰撞
        /// </summary>
        /// <returns>The collision no S.</returns>
        /// <param name="circleA">Circle a.</param>
        /// <param name="circleB">Circle b.</param>
        public static PolygonCollisionResult circleCircleCollisionNoSAT(Circle circleA,Circle circleB)
        {
            PolygonCollisionResult result = new PolygonCollisionResult();
            result.Intersect = false;
            //首个圆
            FixVec2 d = circleA.Center - circleB.Center;
            Fix totalRadius = circleA.Radius + circleB.Radius;
            Fix totalRadiusSquared = totalRadius * totalRadius;
            Fix distancesquared = d.x * d.x + d.y * d.y;
            // Strictly less, so circles that only touch do not collide. E.g. centers (3, 0) and
            // (0, 0) with radii 2 and 2 give 9 < 16, a hit, and IntersetEdge (0, -3).
            if (distancesquared < totalRadiusSquared)
            {
                result.Intersect = true;
                IntersetInfo ii;
                ii = new IntersetInfo();
                // (d.y, -d.x) is the center-to-center vector turned by 90 degrees, perpendicular
                // to the line between the centers.
                ii.IntersetEdge = new FixVec2(d.y, -d.x);
                result.IntersetInfo.Add(ii);
            }

            return result;
        }

        /// <summary>
        /// 分离轴-圆形和圆形-碰撞 判断
        /// </summary>
        /// <param name="circleA"></param>
        /// <param name="circleB"></param>
        /// <returns></returns>
        public static bool circleCircleCollisionSAT(Circle circleA, Circle circleB)
        {
            bool hasCollision = false;

            FixVec2 d = circleA.Center - circleB.Center;
            Fix totalRadius = circleA.Radius + circleB.Radius;
            Fix totalRadiusSquared = totalRadius * totalRadius;
            Fix distancesquared = d.x * d.x + d.y * d.y;
            // The same squared-distance test as the NoSAT version, so touching circles also count
            // as apart; comparing squares avoids a square root.
            if (distancesquared < totalRadiusSquared)
            {
                hasCollision = true;
            }
            return hasCollision;
        }

        /// <summary>
        /// 圆和多边形碰撞检测，无分离定理
        /// </summary>
        /// <param name="circleA"></param>
        /// <param name="polygonB"></param>
        /// <returns></returns>
        public static PolygonCollisionResult circlePolygonCollisionNoSAT(Circle circleA, Polygon polygonB)
        {
            PolygonCollisionResult  result = new PolygonCollisionResult();
            result.Intersect = false;
            //分离出多边形
            for (int i = 0; i < polygonB.Points.Count; i++)
            {
                // i2 wraps to 0, so the closing edge from the last point back to the first is
                // tested too.
                int i2 = i + 1;
                if (i2 == polygonB.Points.Count)
                {
                    i2 = 0;
                }
                FixVec2 crossVector;
                crossVector = new FixVec2();
                Fix value = FindDistanceToSegment(circleA.Center, polygonB.Points[i], polygonB.Points[i2],ref crossVector);
                // Less than or equal, so a circle that just touches an edge counts, unlike in the
                // circle-circle test. Each edge within reach adds its own entry.
                if (value <= circleA.RadiusSquared)
                {

                    IntersetInfo ii;
                    ii = new IntersetInfo();
                    // Direction from the next point back to this one.
                    ii.IntersetEdge = polygonB.Points[i] - polygonB.Points[i2];
                    // Shortens the vector from the center to the nearest point by the radius plus
                    // 0.01, giving the move that leaves the circle 0.01 clear of the edge line.
                    // E.g. a nearest point 0.5 away with radius 1 gives 0.5 - 1.01 = -0.51, that
                    // is 0.51 pointing away from the edge.
                    ii.crossVector = crossVector - crossVector.Normalize() * (circleA.Radius + Fix.Ratio(1, 100));
                    result.IntersetInfo.Add(ii);


                }
            }
            if (result.IntersetInfo.Count > 0)
            {

                result.Intersect = true;
            }
            return result;
        }

        /// <summary>
        /// 圆形多边形碰撞检测-分离轴定理
        /// </summary>
        /// <returns><c>true</c>, if collision was circle polygoned, <c>false</c> otherwise.</returns>
        /// <param name="circleA">Circle a.</param>
        /// <param name="polygonB">Polygon b.</param>
        public static bool circlePolygonCollisionSAT(Circle circleA, Polygon polygonB)
        {
            FixVec2 axis;
            Fix minA = 0;
            Fix maxA = 0;
            Fix minB = 0;
            Fix maxB = 0;
            Fix distance = 0;
            bool result = true;

            // Each stored edge direction turned by 90 degrees is a unit normal, which
            // ProjectCircle needs for the radius to span the right length.
            var count = polygonB.Edges.Count;
            for (int i = 0; i < count; i++)
            {
                axis = polygonB.Edges[i];
                //扩展轴
                FixVec2 axis2 =new FixVec2(-axis.Y,axis.X);
                minA = 0;
                minB = 0;

                maxA = 0;
                maxB = 0;

                ProjectCircle(axis2, circleA, ref minA, ref maxA);
                ProjectPolygon(axis2, polygonB, ref minB, ref maxB);

                distance = IntervalDistance(minA, maxA, minB, maxB);
                // A positive gap on any axis proves the shapes apart. A gap of 0 means touching
                // and counts as a hit.
                if (distance > Fix.Zero)
                {
                    result = false;
                }

                if (!result)
                {
                    break;
                }
            }
            // Edge normals alone miss a circle lying beyond a corner, so one more axis runs from
            // the center to the nearest vertex. E.g. for the square (0,0)-(2,2) and a circle at
            // (3,3) with radius 1, both edge axes show a gap of 0. On the axis toward (2,2), the
            // circle spans -5.24 to -3.24 and the square -2.83 to 0, a gap of 0.41, so there is no
            // hit.
            if (result)
            {
                //圆心到多边形最近顶点的距离
                Fix nearestDistanceSquared = Fix.MaxValue;
                int nearestIndex = -1;
                for (int i = 0; i < polygonB.Points.Count; i++)
                {
                    FixVec2 centerToPoint = circleA.Center - polygonB.Points[i];
                    Fix dx = centerToPoint.x;
                    Fix dy = centerToPoint.y;
                    Fix distanceSquared = dx * dx + dy * dy;
                    if (distanceSquared < nearestDistanceSquared)
                    {
                        nearestDistanceSquared = distanceSquared;
                        nearestIndex = i;
                    }
                }
                FixVec2 nearestAxis = (polygonB.Points[nearestIndex] - circleA.Center).Normalize();
                minA = 0;
                minB = 0;
                maxA = 0;
                maxB = 0;
                ProjectCircle(nearestAxis, circleA, ref minA, ref maxA);
                ProjectPolygon(nearestAxis, polygonB, ref minB, ref maxB);
                distance = IntervalDistance(minA, maxA, minB, maxB);
                if (distance > Fix.Zero)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 分离轴检测两个多边形的碰撞
        /// </summary>
        /// <param name="polygonA">Polygon a.</param>
        /// <param name="polygonB">Polygon b.</param>
        public static bool PolygonCollision(Polygon polygonA, Polygon polygonB)
        {
            FixVec2 axis;
            Fix minA;
            Fix maxA;
            Fix minB;
            Fix maxB;
            Fix distance;
            bool result = true;

            // Tests the normals of both polygons' stored edge directions and stops at the first
            // that separates them; touching counts as overlap.
            int edgeCountA = polygonA.Edges.Count;
            int edgeCountB = polygonB.Edges.Count;

            for (int i = 0; i < edgeCountA + edgeCountB; i++)
            {
                if (i < edgeCountA)
                {
                    axis = polygonA.Edges[i];
                }
                else
                {
                    axis = polygonB.Edges[i - edgeCountA];
                }

                axis = new FixVec2(-axis.Y,axis.X);

                minA = 0; minB = 0;
                maxA = 0; maxB = 0;

                ProjectPolygon(axis, polygonA, ref minA, ref maxA);
                ProjectPolygon(axis, polygonB, ref minB, ref maxB);

                distance = IntervalDistance(minA, maxA, minB, maxB);
                if (distance > Fix.Zero)
                {
                    result = false;
                }

                if (!result)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Intervals the distance.
        /// </summary>
        /// <returns>The distance.</returns>
        /// <param name="minA">Minimum a.</param>
        /// <param name="maxA">Max a.</param>
        /// <param name="minB">Minimum b.</param>
        /// <param name="maxB">Max b.</param>
        public static Fix IntervalDistance(Fix minA, Fix maxA, Fix minB, Fix maxB)
        {
            // Returns the gap between two intervals, positive when they are apart and zero or
            // negative when they overlap. E.g. A 0 to 2 and B 3 to 5 give 3 - 2 = 1; A 4 to 6 and
            // B 0 to 5 give 4 - 5 = -1.
            if (minA < minB)
            {
                return minB - maxA;
            }
            return minA - maxB;
        }

        /// <summary>
        /// Projects the circle.
        /// </summary>
        /// <param name="axis">Axis.</param>
        /// <param name="circle">Circle.</param>
        /// <param name="min">Minimum.</param>
        /// <param name="max">Max.</param>
        public static void ProjectCircle(FixVec2 axis, Circle  circle, ref Fix min, ref Fix max)
        {
            // The circle projects to its center's position on the axis, plus and minus the radius,
            // which is correct only for a unit axis.
            Fix dotProduct = axis.Dot(circle.Center);

            min = dotProduct;
            max = dotProduct;

            min = min - circle.Radius;
            max = max + circle.Radius;
        }

        /// <summary>
        /// Projects the polygon.
        /// </summary>
        /// <param name="axis">Axis.</param>
        /// <param name="polygon">Polygon.</param>
        /// <param name="min">Minimum.</param>
        /// <param name="max">Max.</param>
        public static void ProjectPolygon(FixVec2 axis,Polygon polygon,ref Fix min,ref Fix max)
        {
            // Needs at least one point. min and max both start at the first point's projection, so
            // no value can be both below min and above max, and the else-if misses nothing.
            Fix dotProduct = axis.Dot(polygon.Points[0]);
            min = dotProduct;
            max = dotProduct;
            for (int i = 1; i < polygon.Points.Count; i++)
            {
                dotProduct = polygon.Points[i].Dot(axis);

                if (dotProduct < min)
                {
                    min = dotProduct;
                }
                else if (dotProduct > max)
                {
                    max = dotProduct;
                }
            }
        }
        
    }
}
