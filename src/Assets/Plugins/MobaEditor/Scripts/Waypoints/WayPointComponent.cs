using System.Collections.Generic;
using UnityEngine;
using Assets.Plugins.MobaEditor.Scripts.Waypoints;
using System;
using DALRITRO.Basic.FixNum;

#if UNITY_EDITOR
using UnityEditor;
using Assets.Plugins.MobaEditor.Scripts.Mission;
#endif

namespace Assets.Plugins.MobaEditor.Scripts.Waypoints
{
    [System.Serializable]
    public class GridInfo
    {
        [SerializeField] public string nearestWayPointName;
    }
}

public class WayPointComponent : MonoBehaviour
{
    [NonSerialized] protected Material LineMaterial = null;
    [SerializeField] private List<WayPointNeighbourInfo> neighbours2 = new List<WayPointNeighbourInfo>();
    

    public List<WayPointNeighbourInfo> Neighbours2
    {
        get
        {
            return neighbours2;
        }
    }
    public void updateOnSave()
    {
        List<WayPointNeighbourInfo> marktodelete = new List<WayPointNeighbourInfo>();

        //标记待删除的邻节点
        for (int i = 0; i < neighbours2.Count; i++)
        {
            Transform neightFind = this.gameObject.transform.parent.Find(neighbours2[i].NeighbourName);

            if (neightFind == null)
            {
                marktodelete.Add(Neighbours2[i]);
                continue;
            }

            Vector2 result = new Vector2(neightFind.position.x - this.gameObject.transform.position.x, neightFind.position.z - this.gameObject.transform.position.z);
            switch (neighbours2[i].WayPointNeighbourType)
            {
                case WayPointNeighbourType.Normal:
                    {
                        neighbours2[i].NeighbourDistance = FixHelper.Float2Fix(result.magnitude);
                    }
                    break;
                case WayPointNeighbourType.CrossStoneWall:
                    {
                        neighbours2[i].NeighbourDistance = FixHelper.Float2Fix(result.magnitude);
                    }
                    break;
                case WayPointNeighbourType.ShortCut:
                    {
                        neighbours2[i].NeighbourDistance = FixHelper.Float2Fix(result.magnitude) * Fix.Half;
                    }
                    break;
                default:
                    break;
            }
        }
        //执行最终删除  
        for (int i = 0; i < marktodelete.Count; i++)
        {
            neighbours2.Remove(marktodelete[i]);
        }
    }
    public void clear()
    {
        for (int i = 0; i < neighbours2.Count; i++)
        {
            Transform neightFind = this.gameObject.transform.parent.Find(neighbours2[i].NeighbourName);
            if (neightFind != null)
            {
                var neighbour = neightFind.gameObject.GetComponent<WayPointComponent>();
                if (neighbour != null)
                {
                    neighbour.disConnect(this);
                }
            }
        }
        neighbours2.Clear();
    }
    private WayPointNeighbourInfo getWayPointNeighbour(WayPointComponent comp2)
    {
        for (int i = 0; i < neighbours2.Count; i++)
        {
            if (neighbours2[i].NeighbourName == comp2.gameObject.name)
            {
                return neighbours2[i];
            }
        }
        return null;
    }

    private WayPointNeighbourInfo addWayPointNeighbour(WayPointComponent comp2)
    {
        WayPointNeighbourInfo tNeighbour = new WayPointNeighbourInfo();
        tNeighbour.NeighbourName = comp2.gameObject.name;
        neighbours2.Add(tNeighbour);
        return tNeighbour;
    }

    public void connect(WayPointComponent comp2)
    {
        WayPointNeighbourInfo tNeighbour = getWayPointNeighbour(comp2);
        if (tNeighbour == null)
        {
            tNeighbour = addWayPointNeighbour(comp2);
        }
        tNeighbour.WayPointNeighbourType = WayPointNeighbourType.Normal;
    }

    public void connectCrossWall(WayPointComponent comp2)
    {
        WayPointNeighbourInfo tNeighbour = getWayPointNeighbour(comp2);
        if (tNeighbour == null)
        {
            tNeighbour = addWayPointNeighbour(comp2);
        }
        tNeighbour.WayPointNeighbourType = WayPointNeighbourType.CrossStoneWall;
        
    }

    public void connectShortCut(WayPointComponent comp2)
    {
        WayPointNeighbourInfo tNeighbour = getWayPointNeighbour(comp2);
        if (tNeighbour == null)
        {
            tNeighbour = addWayPointNeighbour(comp2);
        }
        tNeighbour.WayPointNeighbourType = WayPointNeighbourType.ShortCut;
    }



    public void disConnect(WayPointComponent comp2)
    {
        List<WayPointNeighbourInfo> todelete = new List<WayPointNeighbourInfo>();
        for (int i = 0; i < neighbours2.Count; i++)
        {
            if (neighbours2[i].NeighbourName == comp2.gameObject.name)
            {
                todelete.Add(neighbours2[i]);
            }
        }
        for (int i = 0; i < todelete.Count; i++)
        {
            neighbours2.Remove(todelete[i]);
        }
    }



    void OnDrawGizmos()
    {
        IconManager.SetIcon(this.gameObject, IconManager.LabelIcon.Teal);
        if (LineMaterial == null)
        {
            LineMaterial = Resources.Load<Material>("Materials/EditorLine");
        }
        LineMaterial.SetPass(0);
        GameObject intersections = GameObject.Find("intersetions");
        if (intersections == null)
        {
            return;
        }
        Transform par = intersections.transform.parent;
        WayPointEditConfig waypoint = par.gameObject.GetComponent<WayPointEditConfig>();
        if (waypoint == null)
        {
            return;
        }
        if (waypoint.ShowWayPointNodesYellowLine == true)
        {
            GL.Begin(GL.LINES);
            GL.Color(Color.yellow);
            for (int i = 0; i < neighbours2.Count; i++)
            {
                Transform neighbour = this.gameObject.transform.parent.Find(neighbours2[i].NeighbourName);
                if (neighbour == null)
                {
                    continue;
                }

                //根据检索条件改变颜色
                if (neighbours2[i].WayPointNeighbourType == WayPointNeighbourType.Normal) //黄色
                {
                    GL.Color(Color.yellow);
                }
                else if (neighbours2[i].WayPointNeighbourType == WayPointNeighbourType.CrossStoneWall)//红色
                {
                    GL.Color(Color.red);
                }
                else if (neighbours2[i].WayPointNeighbourType == WayPointNeighbourType.ShortCut)//绿色
                {
                    GL.Color(Color.green);
                }

                //线条起始与结束点
                GL.Vertex3(this.gameObject.transform.position.x, 0.11f, this.gameObject.transform.position.z);
                GL.Vertex3(neighbour.position.x, 0.11f, neighbour.position.z);


                GL.Color(Color.red);
                GL.Vertex3(this.gameObject.transform.position.x - 0.1f, 0.11f, this.gameObject.transform.position.z - 0.1f);
                GL.Vertex3(this.gameObject.transform.position.x + 0.1f, 0.11f, this.gameObject.transform.position.z - 0.1f);
                GL.Vertex3(this.gameObject.transform.position.x + 0.1f, 0.11f, this.gameObject.transform.position.z - 0.1f);
                GL.Vertex3(this.gameObject.transform.position.x + 0.1f, 0.11f, this.gameObject.transform.position.z + 0.1f);
                GL.Vertex3(this.gameObject.transform.position.x + 0.1f, 0.11f, this.gameObject.transform.position.z + 0.1f);
                GL.Vertex3(this.gameObject.transform.position.x - 0.1f, 0.11f, this.gameObject.transform.position.z + 0.1f);
                GL.Vertex3(this.gameObject.transform.position.x - 0.1f, 0.11f, this.gameObject.transform.position.z + 0.1f);
                GL.Vertex3(this.gameObject.transform.position.x - 0.1f, 0.11f, this.gameObject.transform.position.z - 0.1f);


            }
            GL.End();
        }
        if (waypoint.ShowFaceListNodeLines == true)
        {
            Transform faceListPar = this.gameObject.transform.Find("FaceList");
            if (faceListPar != null)
            {
                GL.Begin(GL.LINE_STRIP);
                float colorR = 1;
                float colorG = 0;
                float colorB = 0;
                GL.Color(new Color(colorR, colorG, colorB));
                GL.Vertex(this.gameObject.transform.position);
                foreach (var item in faceListPar.transform)
                {

                    colorR = colorR + 1f / faceListPar.transform.childCount;
                    colorG = colorG + 1f / faceListPar.transform.childCount;
                    colorB = colorB + 1f / faceListPar.transform.childCount;
                    GL.Color(new Color(colorR, colorG, colorB));
                    var faceNode = (Transform)item;
                    GL.Vertex(faceNode.position);
                }

                GL.End();
            }
        }



    }
}
