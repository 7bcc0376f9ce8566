/*
 * Each frame and on disable, walks Targets. While enabled, each graphic gets its own copy of
 * ColorChangeable on its first visit; after that, _IsGray is set to 1 while enabled and 0 when
 * disabled, and _GrayMulColor is written only while enabled. OnDestroy destroys the copies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GraphicColorSetter : MonoBehaviour
{
    public Color Color = Color.white;
    public Material ColorChangeable;
    public Graphic[] Targets;
    void Start ()
	{
	}

    /// <summary>
    /// Graphics that received a material copy; since Add returns false for repeats, a graphic
    /// listed twice in Targets gets one copy.
    /// </summary>
    private HashSet<Graphic> mCopiedGraphics = new HashSet<Graphic>();
    private void UpdateGraphicColor(Graphic graphic)
    {
        if (enabled && mCopiedGraphics.Add(graphic))
        {
            graphic.material = Instantiate(ColorChangeable);
        }

        // No property is written until this graphic has its material copy, made while enabled.
        if (!mCopiedGraphics.Contains(graphic))
        {
            return;
        }

        if (null == graphic.material)
        {
            return;
        }

        if (graphic.material.HasProperty("_IsGray"))
        {
            graphic.material.SetInt("_IsGray", enabled ? 1 : 0);
        }

        if (enabled && graphic.material.HasProperty("_GrayMulColor"))
        {
            graphic.material.SetColor("_GrayMulColor", Color);
        }
    }

    void UpdateColor()
    {
        if (null == Targets)
        {
            return;
        }

        foreach (var graphic in Targets)
        {
            UpdateGraphicColor(graphic);
        }
    }

    /// <summary>
    /// Runs with enabled already false, so _IsGray is set back to 0 and the colour is left
    /// untouched.
    /// </summary>
    void OnDisable()
    {
        UpdateColor();
    }

    void OnDestroy()
    {
        foreach (var graphic in mCopiedGraphics)
        {
            // Destroys the material copy of each target that got one; the others keep theirs.
            DestroyImmediate(graphic.material);
        }
    }

    void Update()
    {
        UpdateColor();
    }
}
