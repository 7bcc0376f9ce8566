/*
 * Checks the shadow generator, which draws registered units through a separate shadow camera and
 * shows the result on a quad drawn by the main camera. Units register through the static
 * AddRenderObject and RemoveRenderObject calls, so the list is shared by every test and must be
 * emptied when the generator is disabled. Each test builds the cameras, quad and generator with
 * MakeGenerator, sends the engine messages Start, LateUpdate and OnDrawGizmos by hand, and reads
 * what the command buffers at AfterForwardOpaque recorded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class ShadowTests
{
    // The main camera looks 45° down from (0, 10, -10), so its forward meets y=0 near the origin.
    private static ShadowGenerator MakeGenerator(Scene scene)
    {
        var main = scene.Add("Main Camera", null, typeof(Camera));
        main.tag = "MainCamera";
        main.transform.position = new Vector3(0, 10, -10);
        main.transform.eulerAngles = new Vector3(45, 0, 0);
        var quad = scene.Add("ShadowQuad", null, typeof(MeshRenderer));
        quad.GetComponent<MeshRenderer>().sharedMaterial = new Material();
        var generator = scene.Add("Shadows", null, typeof(ShadowGenerator)).GetComponent<ShadowGenerator>();
        generator.shadowCamera = scene.Add("ShadowCamera", null, typeof(Camera)).GetComponent<Camera>();
        generator.shadowMat = new Material();
        generator.shadowQuad = quad.GetComponent<MeshRenderer>();
        generator.shadowQuadObj = quad;
        // Start is sent only once all four fields are filled in. The tests then read the texture
        // and command buffers it set up.
        generator.gameObject.SendMessage("Start");
        return generator;
    }

    private static GameObject AddUnit(Scene scene, string name, float z, float opacity)
    {
        var unit = scene.Add(name, null);
        unit.transform.position = new Vector3(0, 0, z);
        // The renderer sits on a child named body, which BodyOf finds again. Its _Opacity becomes
        // the alpha of the material drawn for it.
        var body = scene.Add("body", unit.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        body.sharedMaterial = new Material();
        body.sharedMaterial.SetFloat("_Opacity", opacity);
        // Registration is static and outlives the objects the generator owns.
        ShadowGenerator.AddRenderObject(unit);
        return unit;
    }

    private static Renderer BodyOf(GameObject unit)
    {
        return unit.transform.Find("body").GetComponent<Renderer>();
    }

    private static List<(Renderer renderer, Material material)> Drawn(ShadowGenerator generator)
    {
        // Reads the first buffer the shadow camera holds at AfterForwardOpaque, where the
        // generator's buffer is expected to be the only one.
        return generator.shadowCamera.GetCommandBuffers(CameraEvent.AfterForwardOpaque)[0].drawnRenderers;
    }

    [Fact]
    public void ShadowGeneratorDrawsUnitsInRangeUnderTheCamera()
    {
        using (var scene = new Scene())
        {
            var generator = MakeGenerator(scene);
            var near = AddUnit(scene, "Near", 0, 0.5f);
            // Far is 40 units out along z, well beyond the 20 by 20 range the gizmo shows, and
            // must be skipped.
            AddUnit(scene, "Far", 40, 1);
            generator.gameObject.SendMessage("LateUpdate");

            // After LateUpdate the quad sits where the camera's forward meets the ground, near the
            // origin.
            var quad = generator.shadowQuadObj.transform.position;
            Assert.Equal(0, quad.y, 1);
            Assert.Equal(0, quad.z, 1);
            var drawn = Drawn(generator);
            Assert.Single(drawn);
            Assert.Same(BodyOf(near), drawn[0].renderer);
            // Each unit is drawn with its own material rather than the shared shadowMat, and that
            // material carries the unit's opacity of 0.5 as alpha.
            Assert.NotSame(generator.shadowMat, drawn[0].material);
            Assert.Equal(0.5f, drawn[0].material.color.a);
            Assert.Same(generator.textureOrginal, generator.shadowCamera.targetTexture);
            // One LateUpdate gives exactly one render into textureOrginal. The main camera draws
            // the quad from its own buffer.
            Assert.Equal(1, generator.shadowCamera.renderCount);
            var mainDrawn = Camera.main.GetCommandBuffers(CameraEvent.AfterForwardOpaque)[0].drawnRenderers;
            Assert.Same(generator.shadowQuad, mainDrawn[0].renderer);

            generator.gameObject.SendMessage("OnDrawGizmos");
            Assert.Equal(new Vector3(20, 1, 20), Assert.Single(Gizmos.drawnWireCubes).size);
        }
    }

    [Fact]
    public void ShadowGeneratorDropsUnitsOutOfRangeOrRemovedClearsOnDisableAndRebuildsOnEnable()
    {
        using (var scene = new Scene())
        {
            var generator = MakeGenerator(scene);
            var leaving = AddUnit(scene, "Leaving", 0, 0.5f);
            var removed = AddUnit(scene, "Removed", 5, 0.5f);
            generator.gameObject.SendMessage("LateUpdate");
            Assert.Equal(2, Drawn(generator).Count);

            // Moving Leaving to z=-20 takes it out of range without unregistering it, and the next
            // LateUpdate drops it from the buffer.
            leaving.transform.position = new Vector3(0, 0, -20);
            generator.gameObject.SendMessage("LateUpdate");
            Assert.Same(BodyOf(removed), Assert.Single(Drawn(generator)).renderer);
            // Removed is still in range, so only unregistering takes it out.
            ShadowGenerator.RemoveRenderObject(removed);
            generator.gameObject.SendMessage("LateUpdate");
            Assert.Empty(Drawn(generator));

            // A foreign buffer on the main camera checks that disabling removes only the
            // generator's own buffer.
            var other = new CommandBuffer();
            Camera.main.AddCommandBuffer(CameraEvent.AfterForwardOpaque, other);
            generator.enabled = false;
            Assert.Empty(generator.shadowCamera.GetCommandBuffers(CameraEvent.AfterForwardOpaque));
            Assert.Null(generator.shadowCamera.targetTexture);
            Assert.Same(other, Assert.Single(Camera.main.GetCommandBuffers(CameraEvent.AfterForwardOpaque)));
            // Disabling also empties the static unit list, so units must register again
            // afterwards.
            Assert.Empty(ShadowGenerator.renderObject);

            // Enabled again, it sets up anew with a live texture from the pool.
            generator.enabled = true;
            // This uses != null rather than Assert.NotNull, because Unity's equality reports
            // destroyed objects as null.
            Assert.True(generator.textureOrginal != null);
            Assert.Same(generator.textureOrginal, generator.shadowCamera.targetTexture);
            // The main camera now holds two buffers: the foreign one and the generator's new one.
            Assert.Equal(2, Camera.main.GetCommandBuffers(CameraEvent.AfterForwardOpaque).Length);
        }
    }
}
