/*
 * Holds one process-wide reference to the active LightmapDataController. The instance is created
 * on first access to Instance, and Clear only drops the controller reference.
 */
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Lightmap
{
    public class LightmapManager
    {
        //指向当前光照图控制器
        public LightmapDataController CurrentController;

        private static LightmapManager sInstance;
        public static LightmapManager Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new LightmapManager();
                }
                return sInstance;
            }
        }

        private LightmapManager()
        {
        }

        public void Clear()
        {
            CurrentController = null;
        }
    }

}
