/*
 * Holds the waypoint editor's scene-view display switches and applies some of them to the scene.
 * Most setters look up the object named intersetions and, for each direct child, show or hide a
 * named child object or the node itself. The yellow-line, face-list-line and path-cost flags are
 * only stored, for drawing code such as WayPointComponent.OnDrawGizmos to read. Unity writes the
 * serialized fields directly on load, so no setter runs then, and scene objects keep their active
 * state until a property is set.
 */
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Waypoints
{
    public class WayPointEditConfig : MonoBehaviour
    {

        /// <summary>
        /// These are the backing fields for the properties below, and all of them start false.
        /// </summary>
        [SerializeField]
        private bool mShowDisplayNameNodes = false;

        [SerializeField]
        private bool mShowWayPointNodesYellowLine = false;

        [SerializeField]
        private bool mShowUselessWayPoints = false;

        [SerializeField]
        private bool mShowDoorNodes = false;

        [SerializeField]
        private bool mShowFaceListNodes = false;

        [SerializeField]
        private bool mShowFaceListNodeLines = false;

        [SerializeField]
        private bool mShowSkillNodes = false;

        [SerializeField]
        private bool mShowDisplayPathCostNodes = false;



        public bool ShowDisplayNameNodes
        {
            get
            {
                return mShowDisplayNameNodes;
            }
            set
            {
                mShowDisplayNameNodes = value;
                // GameObject.Find sees only active objects, so with intersetions inactive the flag
                // is stored but no child changes. Otherwise each direct child's DisplayName child,
                // where present, takes the flag's state.
                GameObject intersections = GameObject.Find("intersetions");
                if (intersections != null)
                {
                    foreach (Transform node in intersections.transform)
                    {
                        Transform nameNode = node.Find("DisplayName");
                        if (nameNode != null)
                        {
                            nameNode.gameObject.SetActive(mShowDisplayNameNodes);
                        }
                    }
                }


            }
        }

        /// <summary>
        /// This flag is only stored; WayPointComponent.OnDrawGizmos checks it before drawing
        /// neighbour links.
        /// </summary>
        public bool ShowWayPointNodesYellowLine
        {
            get
            {
                return mShowWayPointNodesYellowLine;
            }
            set
            {
                mShowWayPointNodesYellowLine = value;

            }
        }



        public bool ShowUselessWayPoints
        {
            get
            {
                return mShowUselessWayPoints;
            }

            set
            {
                mShowUselessWayPoints = value;
                // Whole nodes are toggled here, but only those without a WayPointComponent or with
                // an empty Neighbours2 list; connected nodes stay as they are. Nodes hidden this
                // way are still reached later, since enumerating a transform includes inactive
                // children.
                GameObject intersections = GameObject.Find("intersetions");
                if (intersections != null)
                {
                    foreach (Transform node in intersections.transform)
                    {
                        var wayPointCom = node.gameObject.GetComponent<WayPointComponent>();
                        if (wayPointCom != null && wayPointCom.Neighbours2.Count > 0)
                        {
                            continue;
                        }
                        node.gameObject.SetActive(mShowUselessWayPoints);
                    }
                }
            }
        }

        public bool ShowDoorNodes
        {
            get
            {
                return mShowDoorNodes;
            }
            set
            {
                mShowDoorNodes = value;
                GameObject intersections = GameObject.Find("intersetions");
                if (intersections != null)
                {
                    foreach (Transform node in intersections.transform)
                    {
                        // This follows the ShowDisplayNameNodes pattern, toggling each node's
                        // OpenDoor child.
                        Transform openDoor = node.Find("OpenDoor");
                        if (openDoor != null)
                        {
                            openDoor.gameObject.SetActive(mShowDoorNodes);
                        }
                    }
                }
            }
        }

        public bool ShowFaceListNodes
        {
            get
            {
                return mShowFaceListNodes;
            }
            set
            {
                mShowFaceListNodes = value;
                GameObject intersections = GameObject.Find("intersetions");
                if (intersections != null)
                {
                    foreach (Transform node in intersections.transform)
                    {
                        // This toggles each node's FaceList child, the same child whose positions
                        // WayPointComponent joins with lines when ShowFaceListNodeLines is set.
                        Transform faceListNode = node.Find("FaceList");
                        if (faceListNode != null)
                        {
                            faceListNode.gameObject.SetActive(mShowFaceListNodes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This flag is only stored; WayPointComponent.OnDrawGizmos reads it to draw a
        /// colour-ramped strip through the FaceList children.
        /// </summary>
        public bool ShowFaceListNodeLines
        {
            get
            {
                return mShowFaceListNodeLines;
            }
            set
            {
                mShowFaceListNodeLines = value;
            }
        }

        public bool ShowSkillNodes
        {
            get
            {
                return mShowSkillNodes;
            }
            set
            {
                mShowSkillNodes = value;
                GameObject intersections = GameObject.Find("intersetions");
                if (intersections != null)
                {
                    foreach (Transform node in intersections.transform)
                    {
                        // This toggles each node's Skill child in the same way.
                        Transform skillNode = node.Find("Skill");
                        if (skillNode != null)
                        {
                            skillNode.gameObject.SetActive(mShowSkillNodes);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This flag is only stored, and setting it changes nothing in the scene.
        /// </summary>
        public bool ShowDisplayPathCostNodes
        {
            get { return mShowDisplayPathCostNodes; }
            set
            {
                mShowDisplayPathCostNodes = value;
            }
        }
    }
}
