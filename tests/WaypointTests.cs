/*
 * Tests the waypoint graph editor: links between WayPointComponents, what updateOnSave stores for
 * each neighbour, how links and the edit brush are drawn as recorded GL vertices, and the grid
 * helpers on TestWayPoint. Points are built by the point helper under a parent object, linked with
 * connect, connectCrossWall or connectShortCut, and read back through Neighbours2. The brush test
 * writes the static Input axes and clears them in a finally block, so later tests never see them.
 * Drawn positions are compared as strings rounded to two decimals.
 */
using System;
using System.Linq;
using Assets.Plugins.MobaEditor.Scripts.Waypoints;
using DALRITRO.Basic.FixNum;
using UnityEngine;
using Xunit;

public class WaypointTests
{
    /// <summary>
    /// Places a waypoint on the ground plane at (x, 0, z) under the given parent.
    /// </summary>
    private static WayPointComponent point(Scene scene, string name, Transform parent, float x, float z)
    {
        var go = scene.Add(name, parent, typeof(WayPointComponent));
        go.transform.position = new Vector3(x, 0, z);
        return go.GetComponent<WayPointComponent>();
    }

    [Fact]
    public void SaveStoresDistancesHalvesShortcutsAndDropsMissingNeighbours()
    {
        using (var scene = new Scene())
        {
            var parent = scene.Add("intersetions", null).transform;
            var a = point(scene, "A", parent, 0, 0);
            var b = point(scene, "B", parent, 3, 4);
            var c = point(scene, "C", parent, 0, 6);
            var d = point(scene, "D", parent, 1, 1);
            // Linking B twice keeps a single entry, and the cross-wall call changes that entry's
            // type to CrossStoneWall.
            a.connect(b);
            a.connectCrossWall(b);
            a.connect(d);
            a.connectShortCut(c);
            // D is destroyed before saving, so updateOnSave drops its link and keeps B then C in
            // the order they were added.
            UnityEngine.Object.DestroyImmediate(d.gameObject);
            a.updateOnSave();
            Assert.Equal(new[] { "B", "C" }, a.Neighbours2.Select(n => n.NeighbourName));
            Assert.Equal(new[] { WayPointNeighbourType.CrossStoneWall, WayPointNeighbourType.ShortCut }, a.Neighbours2.Select(n => n.WayPointNeighbourType));
            // Distances are lengths on the ground plane. A to B is a 3-4-5 triangle, giving 5, and
            // A to C is 6, halved to 3 for a shortcut.
            Assert.Equal(new Fix[] { 5, 3 }, a.Neighbours2.Select(n => n.NeighbourDistance));
        }
    }

    [Fact]
    public void ClearRemovesLinksOnBothSides()
    {
        using (var scene = new Scene())
        {
            var parent = scene.Add("intersetions", null).transform;
            var a = point(scene, "A", parent, 0, 0);
            var b = point(scene, "B", parent, 3, 4);
            var c = point(scene, "C", parent, 0, 6);
            a.connect(b);
            b.connect(a);
            b.connect(c);
            // clear empties A's list and also removes A from B's list, leaving B's link to C in
            // place.
            a.clear();
            Assert.Empty(a.Neighbours2);
            Assert.Equal("C", Assert.Single(b.Neighbours2).NeighbourName);
        }
    }

    [Fact]
    public void LinkLinesAreDrawnOnlyWhenYellowLinesAreShown()
    {
        using (var scene = new Scene())
        {
            var map = scene.Add("Map", null, typeof(WayPointEditConfig));
            var parent = scene.Add("intersetions", map.transform).transform;
            var a = point(scene, "A", parent, 0, 0);
            var ghost = point(scene, "Ghost", parent, 9, 9);
            a.connect(point(scene, "B", parent, 3, 4));
            a.connect(ghost);
            a.connectShortCut(point(scene, "C", parent, 0, 6));
            // The destroyed Ghost stays in A's links but must be skipped when drawing.
            UnityEngine.Object.DestroyImmediate(ghost.gameObject);
            // With yellow lines off nothing is drawn, though the teal label icon is still set.
            a.gameObject.SendMessage("OnDrawGizmos");
            Assert.Empty(GL.drawnVertices);
            Assert.Equal(IconManager.LabelIcon.Teal, IconManager.Icons[a.gameObject]);
            map.GetComponent<WayPointEditConfig>().ShowWayPointNodesYellowLine = true;
            a.gameObject.SendMessage("OnDrawGizmos");
            var lines = GL.drawnVertices;
            // The two live links give 20 vertices. lines[1] and lines[11] are the far ends of B
            // and C, lifted to y 0.11, yellow for the plain link and green for the shortcut, so
            // each link takes ten vertices; lines[2] is red.
            Assert.Equal(20, lines.Count);
            Assert.Equal((Color.yellow, "(3.00, 0.11, 4.00)"), (lines[1].color, lines[1].vertex.ToString()));
            Assert.Equal(Color.red, lines[2].color);
            Assert.Equal((Color.green, "(0.00, 0.11, 6.00)"), (lines[11].color, lines[11].vertex.ToString()));
        }
    }

    [Fact]
    public void EditConfigTogglesChildrenOfIntersections()
    {
        using (var scene = new Scene())
        {
            var config = scene.Add("Map", null, typeof(WayPointEditConfig)).GetComponent<WayPointEditConfig>();
            var parent = scene.Add("intersetions", config.transform).transform;
            var linked = point(scene, "A", parent, 0, 0);
            var lonely = point(scene, "B", parent, 3, 4);
            var plain = scene.Add("C", parent);
            linked.connect(lonely);
            // Each flag sets the active state of the child with the matching name under a
            // waypoint.
            var toggles = new (string child, Action<bool> set)[]
            {
                ("DisplayName", v => config.ShowDisplayNameNodes = v),
                ("OpenDoor", v => config.ShowDoorNodes = v),
                ("FaceList", v => config.ShowFaceListNodes = v),
                ("Skill", v => config.ShowSkillNodes = v),
            };
            foreach (var toggle in toggles)
            {
                var child = scene.Add(toggle.child, linked.transform);
                toggle.set(false);
                Assert.False(child.activeSelf);
                toggle.set(true);
                Assert.True(child.activeSelf);
            }
            // Hiding useless points keeps A, which has a link of its own. It hides B, which is
            // only linked to, and C, which has no waypoint component.
            config.ShowUselessWayPoints = false;
            Assert.Equal(new[] { true, false, false }, new[] { linked.gameObject.activeSelf, lonely.gameObject.activeSelf, plain.activeSelf });
            config.ShowUselessWayPoints = true;
            Assert.True(lonely.gameObject.activeSelf && plain.activeSelf);
        }
    }

    [Fact]
    public void EditModeBrushFollowsMouseAndMarksCrossedCells()
    {
        using (var scene = new Scene())
        {
            var camera = scene.Add("Main Camera", null, typeof(Camera));
            camera.tag = "MainCamera";
            var light = scene.Add("Directional Light", null, typeof(Light)).GetComponent<Light>();
            var brush = scene.Add("Brush", null, typeof(TestWayPoint)).GetComponent<TestWayPoint>();
            brush.mapWidth = 3;
            brush.mapHeight = 3;
            brush.mapGridSize = 20;
            // The pointer is half a screen height right of centre and a quarter height above it.
            Input.mousePosition = new Vector3(Screen.width / 2 + Screen.height / 2, Screen.height * 3 / 4, 0);
            Input.axes["Horizontal"] = 1;
            Input.axes["Vertical"] = 1;
            try
            {
                // Outside edit mode, Update and OnDrawGizmos neither move the camera nor draw.
                scene.Send("Update");
                scene.Send("OnDrawGizmos");
                Assert.Empty(GL.drawnVertices);
                Assert.Equal(Vector3.zero.ToString(), camera.transform.position.ToString());

                // Edit mode puts the camera at height 30 over the origin, looking straight down
                // and orthographic. It also sets the light to intensity 3 without shadows.
                brush.changeWorkingMode(TestWayPoint.WorkingMode.Edit);
                Assert.Equal("(0.00, 30.00, 0.00)", camera.transform.position.ToString());
                Assert.Equal(-1f, camera.transform.forward.y, 4);
                Assert.True(camera.GetComponent<Camera>().orthographic);
                Assert.Equal((3f, LightShadows.None), (light.intensity, light.shadows));
                // With both axes at 1, one Update moves the camera 0.07 along x and along z.
                scene.Send("Update");
                Assert.Equal("(0.07, 30.00, 0.07)", camera.transform.position.ToString());
                scene.Send("OnDrawGizmos");
            }
            finally
            {
                Input.axes.Clear();
            }
            var lines = GL.drawnVertices;
            // A 3 by 3 map of 20-unit cells has four lines each way, giving 16 green vertices, and
            // the last one ends at the far corner (60, 60).
            Assert.Equal(16, lines.Count(v => v.color.Equals(Color.green)));
            Assert.Equal("(60.00, 0.10, 60.00)", lines[15].vertex.ToString());
            Assert.Equal((Color.white, "(5.00, 0.10, 2.50)"), (lines[17].color, lines[17].vertex.ToString()));
            // The brush line runs from world (33.3, 33.3) in cell (1, 1) through cell (1, 0) to
            // cell (0, 0), whose index 0 is never marked.
            var crosses = lines.Where(v => v.color.Equals(Color.red)).Select(v => v.vertex.ToString()).Where((v, i) => i % 4 == 0);
            // Red vertices come four to a marked cell, so every fourth one is a cross's first
            // point, 4 units in from the cell corner: (24, 24) for cell (1, 1) and (24, 4) for
            // cell (1, 0).
            Assert.Equal(new[] { "(24.00, 0.10, 24.00)", "(24.00, 0.10, 4.00)" }, crosses);
        }
    }

    [Fact]
    public void GridConversionsAndRayPlaneIntersection()
    {
        using (var scene = new Scene())
        {
            var grid = scene.Add("Brush", null, typeof(TestWayPoint)).GetComponent<TestWayPoint>();
            grid.mapWidth = 10;
            grid.mapGridSize = 2;
            // GetIndex is row-major: 2 × mapWidth 10 + 3 = 23.
            Assert.Equal(23, grid.GetIndex(3, 2));
            // grid2Global multiplies by the cell size of 2. global2Grid divides without rounding,
            // so (7, 9) gives (3.5, 4.5).
            Assert.Equal(new Vector2(6, 8), grid.grid2Global(3, 4));
            Assert.Equal(new Vector2(3.5f, 4.5f), grid.global2Grid(7, 9));
            // The ray from height 10, going down at 45°, meets the y=0 plane after 10 units along
            // x.
            Assert.Equal("(10.00, 0.00, 0.00)", TestWayPoint.Intersection(new Vector3(0, 10, 0), new Vector3(1, -1, 0), Vector3.zero, Vector3.up).ToString());
        }
    }
}
