/*
 * Holds three texture arrays, for enabled, disabled and halo images.
 */
using UnityEngine;

public class ButtonImages : MonoBehaviour
{
    public Texture2D[] EnableSources;
    public Texture2D[] DisableSources;
    public Texture2D[] HaloSources;
}
