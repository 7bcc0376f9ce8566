/*
 * Config asset made from the Configs > ItemConfig menu, adding the strings AnimatorBindNodeName
 * and LifeTimeBindNodeName to BaseConfig.
 */
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Config
{
    [CreateAssetMenu(menuName = "Configs/ItemConfig", fileName = "Config")]
    [System.Serializable]
    public class ItemConfig : BaseConfig
    {
        public string AnimatorBindNodeName;

        public string LifeTimeBindNodeName;
    }
}
