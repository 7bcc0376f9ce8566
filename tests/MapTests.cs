/*
 * Exercises the map-level components, each test inside a throwaway Scene: the lightmap controller
 * and its manager, the scene config that holds junctions and switches the main camera, and the
 * skybox loader. Each test builds its objects, drives a component by direct calls, and then checks
 * engine globals such as LightmapSettings, RenderSettings and the main camera's transform.
 * Lightmap settings are matched to the controller's child renderers in child order. A successful
 * Load returns an empty string, and a failed one returns a message.
 */
using System.Reflection;
using Assets.Plugins.MobaEditor.Scripts;
using Assets.Plugins.MobaEditor.Scripts.Lightmap;
using Assets.Target.App.Game.Utils;
using DALRITRO.Basic.FixNum;
using UnityEngine;
using Xunit;

public class MapTests
{
    [Fact]
    public void LightmapsAndRendererSettingsAreAppliedOnce()
    {
        using (var scene = new Scene())
        {
            var go = scene.Add("Level", null, typeof(LightmapDataController));
            var controller = go.GetComponent<LightmapDataController>();
            var near = scene.Add("near", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            // far stays inactive, yet it still receives the second setting below, so inactive
            // children are counted too.
            var far = scene.Add("far", go.transform, typeof(MeshRenderer));
            far.SetActive(false);
            var textures = new[] { new Texture2D(), new Texture2D() };
            controller.LightmapTextureList.AddRange(textures);
            // Index 1 points at textures[1], and the offset-scale's z of 0.25 is checked on near
            // after Load.
            controller.LightmapSettingDataList.Add(new LightmapSettingData { LightmapIndex = 1, LightmapOffsetScale = new Vector4(0.5f, 0.5f, 0.25f, 0) });
            controller.LightmapSettingDataList.Add(new LightmapSettingData { LightmapIndex = 2 });
            LightmapManager.Instance.CurrentController = controller;

            Assert.Equal("", controller.Load());
            // LightmapSettings.lightmaps follows the order of the texture list, so slot 1 holds
            // the second texture.
            Assert.Same(textures[1], LightmapSettings.lightmaps[1].lightmapColor);
            Assert.Equal(1, near.lightmapIndex);
            Assert.Equal(0.25f, near.lightmapScaleOffset.z);
            Assert.Equal(2, far.GetComponent<MeshRenderer>().lightmapIndex);
            // The data changes here, but near stays at index 1 after the second Load, so renderer
            // settings are written only by the first successful Load.
            controller.LightmapSettingDataList[0].LightmapIndex = 3;
            Assert.Equal("", controller.Load());
            Assert.Equal(1, near.lightmapIndex);
            // Hiding through VisibleControll leaves the renderers' active flag as it was. The
            // manager keeps pointing at this controller until Clear is called.
            controller.VisibleControll(false);
            Assert.True(near.gameObject.activeSelf);
            Assert.Same(controller, LightmapManager.Instance.CurrentController);
            LightmapManager.Instance.Clear();
            Assert.Null(LightmapManager.Instance.CurrentController);
        }
    }

    [Fact]
    public void LightmapLoadReportsMissingTexturesDataAndCountMismatch()
    {
        using (var scene = new Scene())
        {
            var go = scene.Add("Level", null, typeof(LightmapDataController));
            var controller = go.GetComponent<LightmapDataController>();
            var renderer = scene.Add("near", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            scene.Add("far", go.transform, typeof(MeshRenderer));
            // With no textures at all, the error names the object and carries the message checked
            // next.
            var error = controller.Load();
            Assert.Contains("Level", error);
            Assert.Contains("光照贴图丢失", error);
            // One texture but no setting data gives a different message.
            controller.LightmapTextureList.Add(new Texture2D());
            Assert.Contains("光照信息为空", controller.Load());
            controller.LightmapSettingDataList.Add(new LightmapSettingData { LightmapIndex = 4 });
            // Two child renderers against one setting is a count mismatch. The message quotes both
            // counts as (2) and (1), and no renderer is changed, so near keeps index 0.
            error = controller.Load();
            Assert.Contains("(2)", error);
            Assert.Contains("(1)", error);
            Assert.Equal(0, renderer.lightmapIndex);
            // A second, default setting evens the counts, and the first setting (index 4) then
            // goes to near, the first child.
            controller.LightmapSettingDataList.Add(new LightmapSettingData());
            Assert.Equal("", controller.Load());
            Assert.Equal(4, renderer.lightmapIndex);
        }
    }

    [Fact]
    public void MapSettingsHoldJunctionsAndSwitchTheMainCamera()
    {
        using (var scene = new Scene())
        {
            var camera = scene.Add("Main Camera", null, typeof(Camera));
            camera.tag = "MainCamera";
            // The camera starts at height 40 so that the switch to perspective visibly resets y to
            // 16 while keeping x and z.
            camera.transform.position = new Vector3(5, 40, 3);
            var config = scene.Add("Map", null, typeof(SceneInfoConfig)).GetComponent<SceneInfoConfig>();
            var junction = new SceneIntersectionConfig { InterPtName = "J1" };
            junction.InterPtFaceList.addPath(new FixVec2(1, 2));
            junction.InterPtFaceList.addPath(new FixVec2(3, 4));
            config.addIntersetionPt(junction);
            // Face paths are read back by zero-based id, so id 1 is the second point added.
            Assert.Equal(new FixVec2(3, 4), config.getIntersetionPt(0).InterPtFaceList.getPathById(1));

            config.changeCameraType(SceneInfoConfig.CameraType.Perspective);
            var view = camera.GetComponent<Camera>();
            Assert.False(view.orthographic);
            // Positions are compared as strings, which round to two decimals and absorb float
            // error.
            Assert.Equal(new Vector3(5, 16, 3).ToString(), camera.transform.position.ToString());
            Assert.Equal(-1f, camera.transform.forward.y, 4);
            // Switching to orthographic sets size 10. A second Ortho switch while already
            // orthographic leaves the changed size of 20 alone.
            config.changeCameraType(SceneInfoConfig.CameraType.Ortho);
            Assert.True(view.orthographic);
            Assert.Equal(10f, view.orthographicSize);
            view.orthographicSize = 20f;
            config.changeCameraType(SceneInfoConfig.CameraType.Ortho);
            Assert.Equal(20f, view.orthographicSize);
        }
    }

    [Fact]
    public void SkyboxIsLoadedFromItsMaterialAndKeptWhenNoneIsSet()
    {
        using (var scene = new Scene())
        {
            var sky = new Material();
            var loader = scene.Add("Sky", null, typeof(LoadSkyBox)).GetComponent<LoadSkyBox>();
            // m_Skybox is private, so the test sets it through reflection before calling Load.
            typeof(LoadSkyBox).GetField("m_Skybox", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(loader, sky);
            loader.Load();
            Assert.Same(sky, RenderSettings.skybox);
            // A loader whose material is left unset must not replace the skybox that is already
            // set.
            scene.Add("Empty", null, typeof(LoadSkyBox)).GetComponent<LoadSkyBox>().Load();
            Assert.Same(sky, RenderSettings.skybox);
        }
    }
}
