using System;
using System.Collections.Generic;
using DALRITRO.Basic.FixNum;

namespace Assets.Plugins.MobaEditor.Scripts.Waypoints
{
    public enum WayPointNeighbourType
    {
        Normal,
        CrossStoneWall,
        ShortCut,
    }

    /// <summary>
    /// One link of a waypoint: the neighbour's object name, the kind of link and the distance
    /// that updateOnSave stores.
    /// </summary>
    [Serializable]
    public class WayPointNeighbourInfo
    {
        public string NeighbourName;
        public WayPointNeighbourType WayPointNeighbourType;
        public Fix NeighbourDistance;
    }

    [Serializable]
    public class WayPointNeighbourInfoExportList : List<WayPointNeighbourInfo>
    {
    }
}
