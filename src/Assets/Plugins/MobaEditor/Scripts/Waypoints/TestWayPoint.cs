/*
 * Draws a grid-map editing overlay in the scene view and marks the grid cells crossed by a
 * segment. In Edit mode, Update finds the world point under the mouse, stores its x and z in
 * currentScreenX and currentScreenZ, and pans the main camera from axis input. OnDrawGizmos then
 * reads those fields to draw the grid and the segment. changeWorkingMode sets the camera up for
 * top-down editing, and in DataOnly mode both per-frame methods do nothing.
 */
using System;
using UnityEngine;
using DALRITRO.Basic.FixNum;
using UnityEngine.Rendering;

namespace Assets.Plugins.MobaEditor.Scripts.Waypoints
{
    public class TestWayPoint : MonoBehaviour
    {
        public int mapWidth;

        public int mapHeight;

        /// <summary>
        /// World units per cell edge, used by grid2Global and global2Grid to convert between cell
        /// and world coordinates.
        /// </summary>
        public float mapGridSize;

        public enum WorkingMode { DataOnly, Edit };

        [System.NonSerialized]
        public Material LineMaterial;

        /// <summary>
        /// Not serialized, so each load starts in DataOnly and nothing is drawn or moved until
        /// changeWorkingMode selects Edit.
        /// </summary>
        [System.NonSerialized]
        public WorkingMode mCurrentWorkingMode = WorkingMode.DataOnly;

        /// <summary>
        /// World x and z of the cursor point, written by Update in Edit mode and read by
        /// RenderBrush as the segment end.
        /// </summary>
        [NonSerialized]
        float currentScreenX;
        [NonSerialized]
        float currentScreenZ;

        /// <summary>
        /// Row-major cell index: with mapWidth 10, cell (3, 2) gives 2 * 10 + 3 = 23.
        /// </summary>
        public int GetIndex(int x, int z)
        {
            return z * mapWidth + x;
        }
        /// <summary>
        /// Scales cell coordinates to world x and z, and the returned y holds world z. With
        /// mapGridSize 2, (3, 4) gives (6, 8).
        /// </summary>
        public Vector2 grid2Global(float x, float z)
        {
            Vector2 ret;
            ret = new Vector3();
            ret.x = x * mapGridSize;
            ret.y = z * mapGridSize;
            return ret;
        }
        /// <summary>
        /// The inverse of grid2Global keeps the fraction, which RenderBrush needs for its in-cell
        /// start offsets.
        /// </summary>
        public Vector2 global2Grid(float x, float z)
        {
            return new Vector2() { x = x / mapGridSize, y = z / mapGridSize };
        }


        void OnDrawGizmos()
        {
            if (LineMaterial == null)
            {
                LineMaterial = Resources.Load<Material>("Materials/EditorLine");
            }

            switch (mCurrentWorkingMode)
            {
                case WorkingMode.DataOnly:
                    break;
                case WorkingMode.Edit:
                    RenderGrid();
                    RenderBrush();
                    break;
                default:
                    break;
            }
        }

        
        void Update() {
            switch (mCurrentWorkingMode)
            {
                case WorkingMode.DataOnly:
                    break;
                case WorkingMode.Edit:
                    {
                        Vector3 pos;

                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        RaycastHit hit;

                        // Only the layer named ground is hit, up to 1500 units. A miss falls back
                        // to the y = 0 plane, so the cursor still has a position over empty space.
                        int layer = LayerMask.NameToLayer("ground");
                        if (Physics.Raycast(ray, out hit, 1500, (1 << layer)))
                        {
                            pos = hit.point;
                        }
                        else
                        {
                            pos = Intersection(ray.origin, ray.direction, Vector3.zero, Vector3.up);
                        }
                        currentScreenX = pos.x;
                        currentScreenZ = pos.z;

                        // Normalizing then dividing by 10 gives 0.1 units per frame in any
                        // direction, so input (1, 1) becomes about (0.0707, 0.0707). A zero vector
                        // stays zero, so the camera stays put.
                        Vector2 axis;
                        axis = new Vector2();
                        axis.x = Input.GetAxis("Horizontal");
                        axis.y = Input.GetAxis("Vertical");
                        axis.Normalize();
                        axis /= 10f;
                        if (axis != Vector2.zero)
                        {
                            Vector3 cameraPos = Camera.main.transform.position;
                            cameraPos.x += axis.x;
                            cameraPos.z += axis.y;
                            Camera.main.transform.position = cameraPos;
                        }
                    }
                    break;
                default:
                    break;
            }


        }
        void OnDestroy()
        {
            if (LineMaterial != null)
            {
                LineMaterial = null;
            }
        }
        public void changeWorkingMode(WorkingMode mode)
        {
            // The early return keeps re-selecting Edit from resetting a camera the user has
            // panned.
            if (mCurrentWorkingMode == mode)
            {
                return;
            }
            mCurrentWorkingMode = mode;
            switch (mCurrentWorkingMode)
            {
                case WorkingMode.DataOnly:
                    break;
                case WorkingMode.Edit:
                    {
                        // The camera sits 30 units above the origin, pitched 90 degrees to look
                        // straight down, orthographic, matching the x/z drawing. Switching to
                        // DataOnly restores none of this.
                        Vector3 pos = new Vector3(0, 30, 0);
                        Camera.main.transform.position = pos;
                        Vector3 cameraAngle = new Vector3(90, 0, 0);
                        Camera.main.transform.eulerAngles = cameraAngle;
                        Camera.main.orthographic = true;
                        GameObject go = GameObject.Find("Directional Light");
                        if (go != null)
                        {
                            Light tLight = go.GetComponent<Light>();
                            tLight.intensity = 3;
                            tLight.shadows = LightShadows.None;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Finds where point + t * forward meets the plane through origin with this normal, using t
        /// = (n·origin − n·point) / (n·forward). For example, point (0, 30, 0) with forward (0, −1,
        /// 0) gives t = 30, which yields (0, 0, 0). forward must not be parallel to the plane.
        /// </summary>
        public static Vector3 Intersection(Vector3 point, Vector3 forward, Vector3 origin, Vector3 normal)
        {
            return point + forward * (Vector3.Dot(normal, origin) - Vector3.Dot(normal, point)) / Vector3.Dot(normal, forward);
        }
        /// <summary>
        /// Draws mapWidth + 1 lines along z and mapHeight + 1 along x at height 0.1, so a 4 by 3
        /// map gets 5 and 4 lines around 12 cells.
        /// </summary>
        void RenderGrid()
        {
            GL.Begin(GL.LINES);
            for (int i = 0; i <= mapWidth; i++)
            {
                GL.Color(Color.green);
                Vector2 temp = grid2Global(i, 0);
                GL.Vertex3(temp.x, 0.1f, temp.y);
                Vector2 temp2 = grid2Global(i, mapHeight);
                GL.Vertex3(temp2.x, 0.1f, temp2.y);
            }
            for (int j = 0; j <= mapHeight; j++)
            {
                GL.Color(Color.green);
                Vector2 temp = grid2Global(0, j);
                GL.Vertex3(temp.x, 0.1f, temp.y);
                Vector2 temp2 = grid2Global(mapWidth, j);
                GL.Vertex3(temp2.x, 0.1f, temp2.y);
            }
            GL.End();
        }


        void RenderBrush()
        {
            Vector2 gridStart = global2Grid(33.3f, 33.3f);
            Fix gridStartXFix = FixHelper.Float2Fix(gridStart.x);
            Fix gridStartYFix = FixHelper.Float2Fix(gridStart.y);
            int gridStartIntX = (int)FixMath.Truncate(gridStartXFix);
            int gridStartIntY = (int)FixMath.Truncate(gridStartYFix);

            Vector2 gridEnd = global2Grid(currentScreenX, currentScreenZ); //线段的终点
            Fix gridEndXFix = FixHelper.Float2Fix(gridEnd.x);
            Fix gridEndYFix = FixHelper.Float2Fix(gridEnd.y);
            int gridEndIntX = (int)FixMath.Truncate(gridEndXFix);
            int gridEndIntY = (int)FixMath.Truncate(gridEndYFix);

            GL.Begin(GL.LINES);
            GL.Color(Color.white);
            GL.Vertex3(33.3f, 0.1f, 33.3f);
            GL.Vertex3(currentScreenX, 0.1f, currentScreenZ);
            GL.End();


            //使用快速DDA划线

            Fix k = 1;
            Fix q = 1;
            Fix Nx = 1;
            Fix Ny = 1;

            // Nx and Ny are the distances along the segment per one-cell step in x or y. For
            // near-vertical segments Nx becomes mapHeight so that y steps win; for near-horizontal
            // ones Ny becomes mapWidth. This also avoids a zero divisor. Otherwise Nx = sqrt(1 +
            // k²) and Ny = sqrt(1 + q²), where k and q are the two slopes.
            if (FixMath.Abs(gridEndXFix - gridStartXFix) * mapHeight <= FixMath.Abs(gridEndYFix - gridStartYFix))
            {
                Nx = mapHeight;
                Ny = 1;
            }
            else if (FixMath.Abs(gridEndYFix - gridStartYFix) * mapWidth <= FixMath.Abs(gridEndXFix - gridStartXFix))
            {
                Nx = 1;
                Ny = mapWidth;
            }
            else
            {
                k = (gridEndYFix - gridStartYFix) / (gridEndXFix - gridStartXFix); 
                q = (gridEndXFix - gridStartXFix) / (gridEndYFix - gridStartYFix); 
                Nx = FixMath.Sqrt(1 + k * k);
                Ny = FixMath.Sqrt(1 + q * q);
            }
            
            
            // mx and my are the step directions. tmax_x and tmax_y are the distances to the first
            // x and y cell boundaries: the fraction left in the start cell times Nx or Ny.
            int mx = 0;
            int my = 0;
            Fix tmax_x;
            if (gridEndXFix < gridStartXFix)
            {
                mx = -1;
                tmax_x = (gridStartXFix - gridStartIntX) * Nx;
            }
            else
            {
                mx = 1;
                tmax_x = (gridStartIntX + 1 - gridStartXFix) * Nx;
            }

            Fix tmax_y;
            if (gridEndYFix < gridStartYFix)
            {
                my = -1;
                tmax_y = (gridStartYFix - gridStartIntY) * Ny;
            }
            else
            {
                my = 1;
                tmax_y = (gridStartIntY + 1 - gridStartYFix) * Ny;
            }
    
            // Each pass marks the current cell, stops at the end cell, and otherwise crosses the
            // nearer boundary and adds Nx or Ny to it. For example, start (0.5, 0.5) and end (2.5,
            // 1.5) give Nx ≈ 1.118, Ny ≈ 2.236, tmax_x ≈ 0.559 and tmax_y ≈ 1.118. The cells
            // visited are then (0,0), (1,0), (1,1) and (2,1). At most max(mapWidth, mapHeight)
            // passes run.
            for (int i = Mathf.Max(mapWidth,mapHeight); i > 0; i--)
            {
                int index = GetIndex(gridStartIntX, gridStartIntY);
                if (index > 0)
                {
                    // Both diagonals from 0.2 to 0.8 of the cell form a red cross.
                    GL.Begin(GL.LINES);
                    GL.Color(Color.red);

                    Vector2 temp = grid2Global(gridStartIntX + 0.2f, gridStartIntY + 0.2f);
                    GL.Vertex3(temp.x, 0.1f, temp.y);
                    Vector2 temp4 = grid2Global(gridStartIntX + 0.8f, gridStartIntY + 0.8f);
                    GL.Vertex3(temp4.x, 0.1f, temp4.y);

                    Vector2 temp2 = grid2Global(gridStartIntX + 0.8f, gridStartIntY + 0.2f);
                    GL.Vertex3(temp2.x, 0.1f, temp2.y);
                    Vector2 temp3 = grid2Global(gridStartIntX + 0.2f, gridStartIntY + 0.8f);
                    GL.Vertex3(temp3.x, 0.1f, temp3.y);
                    GL.End();
                }

                if (gridStartIntX == gridEndIntX && gridStartIntY == gridEndIntY)
                {
                    break;
                }


                if (tmax_x < tmax_y)
                {
                    tmax_x = tmax_x + Nx;
                    gridStartIntX = gridStartIntX + mx;
                }
                else
                {
                    tmax_y = tmax_y + Ny;
                    gridStartIntY = gridStartIntY + my;
                }
            }
        }
    }

}
