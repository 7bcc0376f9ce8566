/*
 * Exercises the fixed-point 2D collision layer. It covers how shapes are built and moved, the
 * circle and polygon contact and overlap checks of the separating-axis checker, and segment
 * intersection. It also covers a uniform grid that files objects into cells and walks lines
 * through them, quad-node children, GJK support functions and a pooled cache of edge records.
 * Small helpers build circles and polygons from plain numbers, and Item wraps a shape so the grid
 * can file it. Within each test the assertions run in order, since later steps rely on shapes
 * moved or objects inserted earlier.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Plugins.Collision.GJK;
using Assets.Plugins.FieldOfView.Scripts;
using Assets.Plugins.SC.Basic.FixNum;
using DALRITRO.Basic.FixNum;
using Plugins.Collision;
using Plugins.Collision.SeparatingAxis;
using UnityEngine;
using Xunit;
using Checker = Plugins.Collision.SeparatingAxis.SeparatingAxisChecker;

public class CollisionTests
{
    /// <summary>
    /// Minimal grid entry whose shape is a public field, so a test can move the shape directly and
    /// see how the grid reacts.
    /// </summary>
    private class Item : QuadObject
    {
        public Shape Shape;

        public override Shape getShape()
        {
            return Shape;
        }
    }

    /// <summary>
    /// Builds an axis-aligned rectangle from two opposite corners using only x and z of each point;
    /// the corners may come in any order, as Rect(4, 1, 0, 3) shows.
    /// </summary>
    private static Polygon Rect(float x0, float z0, float x1, float z1)
    {
        var p = new Polygon();
        p.createWithStartAndEnd(new Vector3(x0, 0, z0), new Vector3(x1, 0, z1));
        return p;
    }

    /// <summary>
    /// Four numbers give a two-point polygon, which the grid tests walk as a line segment; six give
    /// a triangle.
    /// </summary>
    private static Polygon Poly(params int[] xy)
    {
        var p = new Polygon();
        if (xy.Length == 4)
            p.initWithPoints(new FixVec2(xy[0], xy[1]), new FixVec2(xy[2], xy[3]));
        else
            p.initWithPoints(new FixVec2(xy[0], xy[1]), new FixVec2(xy[2], xy[3]), new FixVec2(xy[4], xy[5]));
        return p;
    }

    private static Circle Disc(double x, double y, double r)
    {
        // Each value keeps one decimal: it is scaled by 10, truncated and made a ratio, so 1.5
        // becomes 15/10 and 1.55 would also become 15/10.
        return new Circle(new FixVec2(Fix.Ratio((int)(x * 10), 10), Fix.Ratio((int)(y * 10), 10)), Fix.Ratio((int)(r * 10), 10));
    }

    /// <summary>
    /// Lists the cells an area reaches as their lower-left corners, in the order the grid reports
    /// them, so a whole cell list can be compared as one string.
    /// </summary>
    private static string Cells(QuadTree2<Item> tree, Shape shape)
    {
        var found = new List<QuadNode<Item>>();
        tree.FindIntersectNodes(shape, found);
        return string.Join(" ", found.Select(n => n.Bounds.X + "," + n.Bounds.Y));
    }

    [Fact]
    public void ShapesBuildBoundsEdgesAndCentreAndMove()
    {
        // A circle's bounds are the square of centre plus or minus radius: (1, 2) with radius 3
        // gives X=-2, Y=-1 and side 6, and moving only shifts them.
        var c = Disc(1, 2, 3);
        Assert.Equal("ShapeType:Circle, Center:(1, 2), Bounds:{X=-2, Y=-1, Width=6, Height=6}", c.GetDebugProperty());
        c.updatePosition(new FixVec2(5, 5));
        Assert.Equal("ShapeType:Circle, Center:(5, 5), Bounds:{X=2, Y=2, Width=6, Height=6}", c.GetDebugProperty());
        var rect = Rect(4, 1, 0, 3);
        Assert.Equal("ShapeType:Polygon, Center:(2, 2), Bounds:{X=0, Y=1, Width=4, Height=2}", rect.GetDebugProperty());
        // A rectangle reports just two edge directions, the unit x and z axes, not four edges.
        Assert.Equal(new[] { new FixVec2(1, 0), new FixVec2(0, 1) }, rect.Edges);
        rect.updatePosition(new FixVec2(10, 10));
        Assert.Equal("ShapeType:Polygon, Center:(10, 10), Bounds:{X=8, Y=9, Width=4, Height=2}", rect.GetDebugProperty());
        // After moving, the rectangle keeps its size around the new centre, so corner 2 is (10 +
        // 2, 10 + 1).
        Assert.Equal(new FixVec2(12, 11), rect.Points[2]);
        var tri = Poly(0, 0, 3, 0, 0, 3);
        // The triangle's centre is the average of its corners, (0 + 3 + 0) / 3 = 1 on each axis,
        // not the middle of its bounds.
        Assert.Equal("ShapeType:Polygon, Center:(1, 1), Bounds:{X=0, Y=0, Width=3, Height=3}", tri.GetDebugProperty());
        Assert.Equal(3, tri.Edges.Count);
        var quad = new Polygon();
        // The y of 5 on the second point is ignored; the corners (1,0), (3,0), (3,2) and (1,2)
        // give centre (2, 1).
        quad.createWithPoints(new Vector3(1, 0, 0), new Vector3(3, 5, 0), new Vector3(3, 0, 2), new Vector3(1, 0, 2));
        Assert.Equal("ShapeType:Polygon, Center:(2, 1), Bounds:{X=1, Y=0, Width=2, Height=2}", quad.GetDebugProperty());
        quad.clear();
        Assert.Empty(quad.Points);
        Assert.Empty(quad.Edges);
        Assert.Equal(FixVec2.Zero, quad.Center);
    }

    [Fact]
    public void WalkCollisionGivesContactEdgeAndPushOut()
    {
        // The centres are 2 apart with radii 1 and 1.5, so the discs overlap; the contact edge (0,
        // -2) is perpendicular to the line between the centres and as long as it.
        var hit = Checker.walkCollision(Disc(3, 0, 1), Disc(1, 0, 1.5));
        Assert.True(hit.Intersect);
        Assert.Equal(new FixVec2(0, -2), Assert.Single(hit.IntersetInfo).IntersetEdge);
        // Centres exactly 2 apart with radii summing to 2 only touch, and touching does not count.
        Assert.False(Checker.walkCollision(Disc(0, 0, 1), Disc(2, 0, 1)).Intersect);
        var square = Rect(0, 0, 4, 4);
        // The disc dips 0.5 below the square's bottom edge, so only that edge, (-4, 0), is
        // reported, and the push-out vector points straight down by about that depth.
        var info = Assert.Single(Checker.walkCollision(Disc(2, -0.5, 1), square).IntersetInfo);
        Assert.Equal(new FixVec2(-4, 0), info.IntersetEdge);
        Assert.Equal(0, info.crossVector.x.Raw);
        Assert.InRange((double)info.crossVector.y, -0.511, -0.509);
        // Near a corner both edges meeting there are in reach.
        Assert.Equal(2, Checker.walkCollision(Disc(4.5, -0.5, 1), square).IntersetInfo.Count);
        // With its centre 2 below the bottom edge and radius 1, the disc is out of reach of every
        // edge, so no info is reported.
        var miss = Checker.walkCollision(Disc(2, -2, 1), square);
        Assert.False(miss.Intersect);
        Assert.Empty(miss.IntersetInfo);
        // A radius set later counts in the distance test too.
        var grown = Disc(2, -2, 1);
        grown.Radius = Fix.Ratio(5, 2);
        Assert.True(Checker.walkCollision(grown, square).Intersect);
    }

    [Fact]
    public void SightCollisionAnswersEveryPairing()
    {
        var square = Rect(0, 0, 4, 4);
        var near = Disc(4.5, 4.5, 1);
        // Its projections on the square's edges overlap; only the corner axis separates.
        var far = Disc(5, 5, 1);
        // The centre of near is about 0.71 from the corner (4, 4), inside radius 1; the centre of
        // far is about 1.41 away.
        Assert.True(Checker.sightCollision(near, square));
        Assert.False(Checker.sightCollision(far, square));
        Assert.True(Checker.sightCollision(square, near));
        Assert.False(Checker.sightCollision(square, far));
        // Either argument order works, and two discs hit only when their centres are closer than
        // the summed radii: 0.71 < 2 hits, while exactly 2 with radii 1 and 1 does not.
        Assert.True(Checker.sightCollision(near, far));
        Assert.False(Checker.sightCollision(far, Disc(7, 5, 1)));
        // Rectangle (3,3)-(6,6) overlaps the square's corner region, while (5,0)-(6,4) leaves a
        // one-unit gap in x.
        Assert.True(Checker.sightCollision(square, Rect(3, 3, 6, 6)));
        Assert.False(Checker.sightCollision(square, Rect(5, 0, 6, 4)));
        // Only the triangle's diagonal edge separates it from the square.
        Assert.False(Checker.PolygonCollision(square, Poly(4, 6, 6, 4, 6, 6)));
        // This triangle's diagonal is x + y = 7, which the square's corner at x + y = 8 reaches
        // past, so they overlap.
        Assert.True(Checker.PolygonCollision(square, Poly(3, 4, 4, 3, 4, 4)));
    }

    [Fact]
    public void SegmentsIntersectWhenTheyCrossOrOverlapOnRequest()
    {
        Vector2 at;
        // The diagonals of the square (0,0)-(2,2) cross at (1, 1), returned through the out
        // parameter.
        Assert.True(Checker.LineSegementsIntersect(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0), out at));
        Assert.Equal(new Vector2(1, 1), at);
        // These lines cross at (1.5, 1.5), beyond the end of the first segment, so there is no
        // hit; parallel segments never hit.
        Assert.False(Checker.LineSegementsIntersect(new Vector2(0, 0), new Vector2(1, 1), new Vector2(3, 0), new Vector2(0, 3), out at));
        Assert.False(Checker.LineSegementsIntersect(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1), out at));
        // Collinear overlapping segments count only when the final flag is set, in either order;
        // collinear segments with a gap fail even then.
        Assert.False(Checker.LineSegementsIntersect(new Vector2(0, 0), new Vector2(2, 0), new Vector2(1, 0), new Vector2(3, 0), out at));
        Assert.True(Checker.LineSegementsIntersect(new Vector2(0, 0), new Vector2(2, 0), new Vector2(1, 0), new Vector2(3, 0), out at, true));
        Assert.True(Checker.LineSegementsIntersect(new Vector2(1, 0), new Vector2(3, 0), new Vector2(0, 0), new Vector2(2, 0), out at, true));
        Assert.False(Checker.LineSegementsIntersect(new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0), new Vector2(3, 0), out at, true));
    }

    [Fact]
    public void GridFilesObjectsInEveryCellTheirBoundsOverlap()
    {
        // Cells are 2 units wide, so the disc's bounds 3..5 reach the cells starting at 2 and 4 on
        // each axis.
        var tree = new QuadTree2<Item>(new FixSize(100, 100), 4);
        var item = new Item { Shape = Disc(4, 4, 1) };
        var area = Disc(4, 4, 1);
        var found = new List<QuadNode<Item>>();
        tree.Insert(item);
        tree.FindIntersectNodes(area, found);
        Assert.Equal("2,2 2,4 4,2 4,4", Cells(tree, area));
        Assert.All(found, n => Assert.Same(item, Assert.Single(n.Objects)));
        // Updating an item whose shape has not moved leaves one entry per cell, not a second copy.
        tree.Update(item);
        Assert.All(found, n => Assert.Single(n.Objects));
        tree.Remove(item);
        Assert.All(found, n => Assert.Empty(n.Objects));
        // The shape moves without Update, so the following Remove leaves the item in the four
        // cells it was filed in.
        tree.Insert(item);
        item.Shape.updatePosition(new FixVec2(20, 20));
        tree.Remove(item);
        Assert.All(found, n => Assert.Single(n.Objects));
    }

    [Fact]
    public void GridFindsCellsOfAnAreaAndWalksALaserLine()
    {
        // Each two-number Poly is a segment walked cell by cell, and the cells come back in the
        // order the walk enters them.
        var tree = new QuadTree2<Item>(new FixSize(100, 100), 4);
        // Edges lying on cell boundaries leave out the cells they only touch.
        Assert.Equal("4,0 6,0", Cells(tree, Rect(4, 0, 8, 2)));
        Assert.Equal("0,0 2,0 4,0 6,0 8,0", Cells(tree, Poly(1, 1, 9, 1)));
        // The segment from (1,1) to (7,5) changes one axis per step, so it passes six cells and
        // never crosses a corner diagonally.
        Assert.Equal("0,0 2,0 2,2 4,2 4,4 6,4", Cells(tree, Poly(1, 1, 7, 5)));
        Assert.Equal("0,0 0,2 0,4 0,6 0,8", Cells(tree, Poly(1, 1, 1, 9)));
        // Starts on a cell boundary and reaches the end column before the end row.
        Assert.Equal("8,4 6,4 6,2 4,2 2,2 2,0", Cells(tree, Poly(8, 5, 2, 1)));
        // A long diagonal crosses more cells than the grid is wide.
        var diagonal = Cells(tree, Poly(1, 1, 99, 61)).Split(' ');
        Assert.Equal(80, diagonal.Length);
        Assert.Equal("98,60", diagonal.Last());
        // A row holds 51 cells: (3, 2) is 2 * 51 + 3 = 105 and (50, 50) is 50 * 51 + 50 = 2600,
        // while coordinates outside 0..50 give -1.
        Assert.Equal(105, tree.GetIndex(3, 2));
        Assert.Equal(2600, tree.GetIndex(50, 50));
        Assert.Equal(-1, tree.GetIndex(-1, 0));
        Assert.Equal(-1, tree.GetIndex(0, 51));
        // global2Grid only divides by the 2-unit cell size and keeps fractions and signs, so (5,
        // -3) becomes (2.5, -1.5).
        Assert.Equal(new FixVec2(Fix.Ratio(5, 2), Fix.Ratio(-3, 2)), tree.global2Grid(5, -3));
    }

    [Fact]
    public void QuadNodeChildrenByDirectionGetTheirParent()
    {
        var root = new QuadNode<Item>(0, 0, 4, 4);
        var nw = new QuadNode<Item>(0, 2, 2, 2);
        var se = new QuadNode<Item>(2, 0, 2, 2);
        Assert.False(root.HasChildNodes());
        // Assigning a child through the direction indexer also sets the child's Parent, and
        // directions never assigned stay null.
        root[Direction.NW] = nw;
        root[Direction.SE] = se;
        Assert.True(root.HasChildNodes());
        Assert.Same(nw, root[Direction.NW]);
        // SE is stored in slot 3 of Nodes.
        Assert.Same(se, root.Nodes[3]);
        Assert.Null(root[Direction.NE]);
        Assert.Same(root, nw.Parent);
        Assert.Same(root, se.Parent);
    }

    [Fact]
    public void GjkSupportsPickTheFarthestPoint()
    {
        // A vertical cylinder at ground point (1, 2) with radius 2 and height 3; support returns
        // its point farthest along a 3D direction, with y as the vertical axis.
        var cylinder = new GJKCylinderSupport(new FixVec2(1, 2), 2, 3);
        // For (3, 4, 0) the horizontal part points along +x, so x = 1 + 2; y > 0 picks the top at
        // 3, and z stays at the centre's 2.
        Assert.Equal(new FixVec3(3, 3, 2), cylinder.support(new FixVec3(3, 4, 0)));
        // For (0, -1, -5) the direction is along -z, giving z = 2 - 2 = 0, and y < 0 picks the
        // bottom at 0.
        Assert.Equal(new FixVec3(1, 0, 0), cylinder.support(new FixVec3(0, -1, -5)));
        // With no horizontal part the support stays on the cylinder's axis.
        Assert.Equal(new FixVec3(1, 3, 2), cylinder.support(new FixVec3(0, 1, 0)));
        Assert.Equal(new FixVec3(1, 0, 2), cylinder.support(new FixVec3(0, -1, 0)));
        cylinder.updatePosition(new FixVec2(5, 6));
        Assert.Equal(new FixVec3(5, 3, 6), cylinder.support(new FixVec3(0, 1, 0)));
        // A segment's support is the endpoint with the larger dot product; for (0, -1, 0) that is
        // the origin, 0 against -2.
        var line = new GJKLineSupport(new FixVec3(0, 0, 0), new FixVec3(1, 2, 3));
        Assert.Equal(new FixVec3(1, 2, 3), line.support(new FixVec3(1, 0, 0)));
        Assert.Equal(FixVec3.Zero, line.support(new FixVec3(0, -1, 0)));
        // The triangle becomes a prism of height 1, with its 2D points mapped to x and z.
        var poly = new GJKPolyhedronSupport(new List<FixVec2> { new FixVec2(0, 0), new FixVec2(2, 0), new FixVec2(0, 2) }, 1);
        // For (0, -1, 1) the support is on the bottom face y = 0, at the corner with the largest
        // z, (0, 2).
        Assert.Equal(new FixVec3(0, 0, 2), poly.support(new FixVec3(0, -1, 1)));
        Assert.Equal(new FixVec3(2, 1, 0), poly.support(new FixVec3(1, 1, 0)));
    }

    [Fact]
    public void EdgeDataCacheHandsBackRecycledRecords()
    {
        // Records returned by recycleEdgeData are handed out again last in, first out, and a new
        // record is made once the recycled ones run out.
        var cache = new EdgeDataCache();
        var a = cache.getAEdgeData();
        var b = cache.getAEdgeData();
        Assert.NotSame(a, b);
        cache.recycleEdgeData();
        var reused = new[] { cache.getAEdgeData(), cache.getAEdgeData() };
        Assert.Equal(new[] { b, a }, reused);
        var c = cache.getAEdgeData();
        Assert.DoesNotContain(c, reused);
    }
}
