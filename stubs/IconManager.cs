// Stand-in for the editor helper that sets a GameObject's gizmo icon: it only keeps the icon set for
// each object.
using System.Collections.Generic;
using UnityEngine;

public static class IconManager
{
    public enum LabelIcon
    {
        Teal,
    }

    public static readonly Dictionary<GameObject, LabelIcon> Icons = new Dictionary<GameObject, LabelIcon>();

    public static void SetIcon(GameObject gObj, LabelIcon icon)
    {
        Icons[gObj] = icon;
    }
}
