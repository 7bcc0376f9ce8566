/*
 * Depth-first search that returns root if its name matches, otherwise the first match under each
 * child in order, or null; a null root returns null.
 */
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Controller
{
    public static class TransformExt
    {
        public static Transform GetChildByName(this Transform root, string name)
        {
            if (root == null) return null;

            if (root.name == name)
                return root;

            foreach (Transform child in root)
            {
                var result = child.GetChildByName(name);
                if (result != null) return result;
            }

            return null;
        }
    }
}
