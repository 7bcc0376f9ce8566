/*
 * Indexes shape-bearing objects in a fixed uniform grid of 2-by-2 cells covering 0 to 102 on both
 * axes. The constructor builds 51 by 51 cells and stores them row by row in one list. Insert,
 * Remove and Update turn an object's bounds into a range of cells and add the object to, or drop
 * it from, each cell's object collection under one lock. FindIntersectNodes returns the cells a
 * query shape may touch: a two-point polygon is walked cell by cell along the segment, and any
 * other shape is matched by its bounds. The second coordinate of every shape is world z.
 */
using System.Collections.Generic;
using DALRITRO.Basic.FixNum;
using Assets.Plugins.SC.Basic.FixNum;
using Plugins.Collision.SeparatingAxis;

namespace Plugins.Collision
{
    public class QuadTree2<TLogicItem> where TLogicItem:QuadObject
    {
        private int mapWidth;
        private int mapHeight;
        private int gridCount;
        /// <summary>
        /// Cell (x, z) is stored at index z * 51 + x, filled by the constructor one row after
        /// another.
        /// </summary>
        private List<QuadNode<TLogicItem>> mGridNodes;

        private object syncLock = new object();

        /// <summary>
        /// Edge length of one cell in world units; every conversion from world to cell coordinates
        /// divides by it.
        /// </summary>
        private Fix gridSize = Fix.Ratio(2, 1);

        public struct QuadResult
        {
            public TLogicItem quadObject;
            public SeparatingAxisChecker.PolygonCollisionResult result;
        }


        public QuadTree2(FixSize size, int maxObjectsPerLeaf)
        {
            // 100 / 2 + 1 gives 51 cells per side, so the grid reaches 102 and a coordinate of
            // exactly 100 lands in cell 50.
            mapWidth = (int)(100 / gridSize) + 1;
            mapHeight = (int)(100 / gridSize) + 1;
            gridCount = mapWidth * mapHeight;
            mGridNodes = new List<QuadNode<TLogicItem>>(gridCount);

            for (int i = 0; i < mapHeight; i++)
            {
                for (int j = 0; j < mapWidth; j++)
                {
                    // Cell (j, i) spans world x from 2j to 2j+2 and z from 2i to 2i+2; e.g. cell
                    // (3, 1) covers x 6 to 8 and z 2 to 4.
                    QuadNode<TLogicItem> gridNode = new QuadNode<TLogicItem>(new FixRect(new FixVec2(j * gridSize, i * gridSize), new FixSize(gridSize, gridSize)));
                    mGridNodes.Add(gridNode);
                }
            }
        }

        /// <summary>
        /// Maps cell coordinates to a list index and returns -1 when the flat index falls outside 0
        /// to 2600; e.g. x 3, z 2 gives 2 * 51 + 3 = 105.
        /// </summary>
        public int GetIndex(int x, int z)
        {
            int index = z * mapHeight + x;
            if (index >= 0 && index < gridCount)
                return index;
            else
                return -1;
        }

        /// <summary>
        /// Converts world coordinates to fractional cell coordinates; e.g. world (7, 3) becomes
        /// (3.5, 1.5), which truncates to cell (3, 1).
        /// </summary>
        public FixVec2 global2Grid(Fix x, Fix z)
        {
            FixVec2 v2 = new FixVec2();
            v2.x = x / gridSize;
            v2.y = z / gridSize;
            return v2;
        }


        /// <summary>
        /// Scratch list reused by getIntersetGridIndexes, which returns this same instance, so its
        /// contents hold only until the next call.
        /// </summary>
        private List<int> mIntersetGridIndexes = new List<int>();

        /// <summary>
        /// Lists the cells covered by the shape's axis-aligned bounds, not by its exact outline.
        /// </summary>
        private List<int> getIntersetGridIndexes(Shape shape)
        {
            mIntersetGridIndexes.Clear();
            var left = global2Grid(shape.Bounds.X, shape.Bounds.Y);
            // new Fix(1) is one raw step (1/65536), so the range shrinks only by that step on each
            // side: a right or top edge lying exactly on a cell boundary leaves out the cell it only
            // touches. E.g. bounds from x=5 to x=11 (cells 2.5 to 5.5) give cells 2 to 5.
            Fix offset = new Fix(1);
            int minx = (int)FixMath.Truncate(left.x + offset);
            int minz = (int)FixMath.Truncate(left.y + offset);
            var right = global2Grid(shape.Bounds.Right, shape.Bounds.TOP);
            int maxx = (int)FixMath.Truncate(right.x - offset);
            int maxz = (int)FixMath.Truncate(right.y - offset);

            // Both ranges are inclusive, and cells with index -1 are dropped by
            // addIntersetGridIndex. A range whose max falls below its min adds nothing; this
            // happens, for example, with a zero-width bound lying on a cell line.
            for (int x = minx; x <= maxx; ++x)
            {
                for (int z = minz; z <= maxz; ++z)
                {
                    addIntersetGridIndex(x, z, mIntersetGridIndexes);
                }
            }
            return mIntersetGridIndexes;
        }


        public void Insert(TLogicItem quadObject)
        {
            lock (syncLock)
            {
                var indexes = getIntersetGridIndexes(quadObject.getShape());
                foreach (var index in indexes)
                {
                    InsertByPoint(index, quadObject);
                }
            }
            
        }

        void addIntersetGridIndex(int x, int y,List<int> indexes)
        {
            var index = GetIndex(x, y);
            if (index>=0)
            {
                indexes.Add(index);
            }
        }

        /// <summary>
        /// Adds the object only when the cell rectangle and the shape's bounds intersect, as
        /// FixRect.IntersectsWith decides.
        /// </summary>
        public void InsertByPoint(int index,TLogicItem quadObject)
        {
            QuadNode<TLogicItem> gridNode = mGridNodes[index];
            if (gridNode.Bounds.IntersectsWith(quadObject.getShape().Bounds))
            {
                gridNode.quadObjects.Add(quadObject);
            }
        }

        /// <summary>
        /// Finds cells from the shape's current bounds, so it reaches the cells the object was
        /// inserted into only if those bounds have not changed since Insert.
        /// </summary>
        public void Remove(TLogicItem quadObject)
        {
            lock (syncLock)
            {
                var indexes = getIntersetGridIndexes(quadObject.getShape());
                foreach (var index in indexes)
                {
                    RemoveByPoint(index, quadObject);
                }
            }
        }

        public void RemoveByPoint(int index, TLogicItem quadObject)
        {
            QuadNode<TLogicItem> gridNode = mGridNodes[index];
            if (gridNode.Bounds.IntersectsWith(quadObject.getShape().Bounds))
            {
                gridNode.quadObjects.Remove(quadObject);
            }
        }

        /// <summary>
        /// Appends to results, without clearing it first, every cell a query shape may touch.
        /// Segment cells come in walk order and other cells in bounds order.
        /// </summary>
        public void FindIntersectNodes(Shape shape, List<QuadNode<TLogicItem>> results)
        {
            bool isLaser = false;
            Polygon polygon = null;
            if (shape.ShapeType == ShapeType.Polygon)
            {
                polygon = shape as Polygon;
                // A polygon with exactly two points is a segment, as built by
                // Polygon.initWithPoints(p1, p2). It gets a grid walk instead of its bounding box,
                // because for a diagonal the box covers far more cells than the segment crosses.
                if (polygon.Points.Count == 2)
                {
                    isLaser = true;
                }
            }
            if (isLaser)
            {
                // Start and end cells in grid coordinates; the walk goes from (sx, sz) toward (ex,
                // ez).
                var sp = global2Grid(polygon.Points[0].X, polygon.Points[0].Y);
                Fix x0 = sp.x;
                Fix z0 = sp.y;
                int sx = (int)FixMath.Truncate(x0);
                int sz = (int)FixMath.Truncate(z0);

                var ep = global2Grid(polygon.Points[1].X, polygon.Points[1].Y);
                Fix x1 = ep.x;
                Fix z1 = ep.y;
                int ex = (int)FixMath.Truncate(x1);
                int ez = (int)FixMath.Truncate(z1);

                Fix a = 1;
                Fix b = 1;
                Fix tDeltaX = 1;
                Fix tDeltaZ = 1;
                // tDeltaX and tDeltaZ are how far along the segment one step in x or in z costs. A
                // near-vertical segment, whose x change times 51 is at most its z change, gets a
                // cost of 51 per x step and 1 per z step, so it walks mostly in z. This branch
                // also takes an x change of 0, which would divide by zero at a. A start and end in
                // the same spot also land here and yield just that one cell.
                if (FixMath.Abs(x1 - x0)*mapHeight <= FixMath.Abs(z1 - z0))
                {
                    tDeltaX = mapHeight;
                    tDeltaZ = 1;
                }
                else if (FixMath.Abs(z1 - z0)* mapWidth <= FixMath.Abs(x1 - x0))
                {
                    tDeltaX = 1;
                    tDeltaZ = mapWidth;
                }
                else
                {
                    // Otherwise a and b are the slopes z per x and x per z, and sqrt(1 + slope²)
                    // is the segment length per unit step along each axis.
                    a = (z1 - z0) / (x1 - x0);
                    b = (x1 - x0) / (z1 - z0);
                    tDeltaX = FixMath.Sqrt(1 + a * a);
                    tDeltaZ = FixMath.Sqrt(1 + b * b);
                }

                int stepX = 0;
                int stepZ = 0;
                Fix tMaxX;
                // tMaxX is the cost to reach the first x cell line in the direction of travel: the
                // part of the cell left before that line times tDeltaX. tMaxZ is the same for z.
                if (x1 < x0)
                {
                    stepX = -1;
                    tMaxX = (x0 - sx) * tDeltaX;
                }
                else
                {
                    stepX = 1;
                    tMaxX = (sx + 1 - x0) * tDeltaX;
                }

                Fix tMaxZ;
                if (z1 < z0)
                {
                    stepZ = -1;
                    tMaxZ = (z0 - sz) * tDeltaZ;
                }
                else
                {
                    stepZ = 1;
                    tMaxZ = (sz + 1 - z0) * tDeltaZ;
                }

                // Hard cap on the number of steps: each step crosses one column or one row, so a
                // walk across the grid takes at most width + height steps and a longer one is cut
                // short.
                for (int i = 0; i < mapWidth + mapHeight; i++)
                {
                    // Cells whose index is -1 are skipped, but the walk goes on.
                    var index = GetIndex(sx, sz);
                    if (index>=0)
                    {
                        QuadNode<TLogicItem> gridNode = mGridNodes[index];
                        results.Add(gridNode);
                    }

                    // The walk stops once the end cell has been added.
                    if (sx == ex && sz == ez)
                    {
                        break;
                    }


                    // Steps along whichever axis reaches its next cell line sooner, and along z on
                    // a tie. E.g. world (1, 1) to (7, 2.5) is grid (0.5, 0.5) to (3.5, 1.25), with
                    // tDeltaX ≈ 1.031, tDeltaZ ≈ 4.123, tMaxX ≈ 0.515 and tMaxZ ≈ 2.062. This
                    // gives cells (0,0), (1,0) and (2,0), then (2,1) because 2.062 < 2.577, then
                    // (3,1), the end.
                    if (tMaxX < tMaxZ)
                    {
                        tMaxX += tDeltaX;
                        sx += stepX;
                    }
                    else
                    {
                        tMaxZ += tDeltaZ;
                        sz += stepZ;
                    }
                }
            }
            else
            {
                // Any other shape gets the cells of its bounding box, each kept only if the cell
                // rectangle intersects the shape's bounds.
                var indexs = getIntersetGridIndexes(shape);
                foreach (var index in indexs)
                {
                    findIntersectNodes(index, shape, results);
                }
            }

        }

        private void findIntersectNodes(int index,Shape shape, List<QuadNode<TLogicItem>> results)
        {
            QuadNode<TLogicItem> gridNode = mGridNodes[index];
            if (gridNode.Bounds.IntersectsWith(shape.Bounds))
            {
                results.Add(gridNode);
            }
        }

        /// <summary>
        /// Moves the object to the cells of its current bounds. Remove and Insert take the same
        /// lock again, which does not deadlock because C# locks are re-entrant for the thread
        /// holding them. A null object is ignored.
        /// </summary>
        public void Update(TLogicItem quadObject)
        {
            lock (syncLock)
            {
                if (null != quadObject)
                {
                    Remove(quadObject);
                    Insert(quadObject);
                }
            }
        }
    }
}
