/*
 * Enum with one member, none, whose value is 0.
 */
namespace Plugins.MobaEditor.Scripts.AssetBundle
{
    public enum ManifestType
    {
        none,
    }
}
