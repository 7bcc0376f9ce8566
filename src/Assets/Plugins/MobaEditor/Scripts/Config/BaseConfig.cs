using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Config
{
    /// <summary>
    /// Base of the config assets.
    /// </summary>
    public class BaseConfig : ScriptableObject
    {
    }
}
