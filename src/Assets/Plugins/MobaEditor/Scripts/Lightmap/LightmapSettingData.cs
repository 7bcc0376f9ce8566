/*
 * Serializable record pairing a GameObject and its name with a lightmap index and a Vector4
 * offset-scale.
 */
using System;
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Lightmap
{
    [Serializable]
    public class LightmapSettingData
    {
        public GameObject GO;
        public string GOName;

        public int LightmapIndex;
        public Vector4 LightmapOffsetScale;
    }
}
