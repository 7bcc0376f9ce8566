/*
 * Serializable data for one intersection point in a scene: its name, several fixed-point
 * positions, a face list and a neighbour list. SceneInfoPathConfig wraps an ordered list of
 * FixVec2 points behind add, count and index accessors. SceneIntersectionConfig holds one of those
 * next to its other fields, each exposed through a plain get/set property. Every field starts
 * non-null, so a fresh instance can be filled without further setup.
 */
using System;
using System.Collections.Generic;

using DALRITRO.Basic.FixNum;
using UnityEngine;
using Assets.Plugins.MobaEditor.Scripts.Waypoints;


namespace Assets.Plugins.MobaEditor.Scripts
{
    [Serializable]
    public class SceneInfoPathConfig
    {
        [SerializeField]
        private List<FixVec2> path;

        public SceneInfoPathConfig()
        {
            path = new List<FixVec2>();
        }
        #region
        /// <summary>
        /// i must be from 0 to getPathCount() - 1; otherwise the List indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public FixVec2 getPathById(int i) { return path[i]; }
        /// <summary>
        /// Appends at the end, so points keep insertion order and duplicates are kept.
        /// </summary>
        public void addPath(FixVec2 elem) { path.Add(elem); }
        public int getPathCount() { return path.Count; }
        #endregion

    };

    [Serializable]
    public class SceneIntersectionConfig
    {
        [SerializeField]
        private string mInterPtName;
        [SerializeField]
        private FixVec2 mInterPtPosition = new FixVec2();

        [SerializeField]
        private FixVec2 mInterPtOpenDoorPosition = new FixVec2();
        [SerializeField]
        private FixVec2 mInterPtOpenSkillPosition = new FixVec2();

        [SerializeField]
        private SceneInfoPathConfig mInterPtFaceList = new SceneInfoPathConfig();

        [SerializeField]
        private WayPointNeighbourInfoExportList mNeighbourList = new WayPointNeighbourInfoExportList();

        public string InterPtName
        {
            get
            {
                return mInterPtName;
            }

            set
            {
                mInterPtName = value;
            }
        }

        public FixVec2 InterPtPosition
        {
            get
            {
                return mInterPtPosition;
            }

            set
            {
                mInterPtPosition = value;
            }
        }

        public FixVec2 InterPtOpenDoorPosition
        {
            get
            {
                return mInterPtOpenDoorPosition;
            }

            set
            {
                mInterPtOpenDoorPosition = value;
            }
        }

        public FixVec2 InterPtOpenSkillPosition
        {
            get
            {
                return mInterPtOpenSkillPosition;
            }

            set
            {
                mInterPtOpenSkillPosition = value;
            }
        }

        public SceneInfoPathConfig InterPtFaceList
        {
            get
            {
                return mInterPtFaceList;
            }

            // The setter replaces the whole object, so assigning null here leaves InterPtFaceList
            // null for every later reader.
            set
            {
                mInterPtFaceList = value;
            }
        }

        public WayPointNeighbourInfoExportList NeighbourList
        {
            get
            {
                return mNeighbourList;
            }

            set
            {
                mNeighbourList = value;
            }
        }
    }

}
