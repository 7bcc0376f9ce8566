/*
 * Applies baked lightmaps stored on this object at runtime. Load puts the stored textures into
 * LightmapSettings.lightmaps, then copies each stored index and scale-offset onto the renderers
 * below this object, matching them by position. A successful Load sets a flag that makes later
 * calls do nothing. Every failure is reported as a returned message rather than an exception. A
 * separate list of transforms can be switched on or off together and is emptied when the component
 * is disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Plugins.MobaEditor.Scripts.Lightmap
{
    public class LightmapDataController : MonoBehaviour
    {
        [SerializeField]
        public List<Texture2D> LightmapTextureList = new List<Texture2D>();
        [SerializeField]
        public List<LightmapSettingData> LightmapSettingDataList = new List<LightmapSettingData>();

        private LightmapsMode mLightmapsMode;
        /// <summary>
        /// Set only at the end of a fully successful Load. A failed Load leaves it false, so the
        /// next call tries again.
        /// </summary>
        private bool mLightmapLoaded = false;

        /// <summary>
        /// Returns an empty string on success or when already loaded, and otherwise returns the
        /// same text it logged as an error.
        /// </summary>
        public string Load()
        {
            if (mLightmapLoaded)
            {
                Debug.LogWarning("LoadingLightMap:ignore when already static batched");
                return string.Empty;
            }
            Debug.Log("LoadingLightMap: begin");

            LightmapSettings.lightmapsMode = mLightmapsMode;

            #region colormap
            if (LightmapTextureList == null || LightmapTextureList.Count == 0)
            {
                string errormessage = string.Format("对象 <color=red>{0}</color> 绑定的光照贴图丢失", gameObject.name);
                Debug.LogError(errormessage);
                return errormessage;
            }
            // Builds one LightmapData per texture, in list order, so a renderer whose
            // lightmapIndex is 2 selects the third texture.
            LightmapData[] lightmapDatas = new LightmapData[LightmapTextureList.Count];
            for (int i = 0; i < LightmapTextureList.Count; i++)
            {
                lightmapDatas[i] = new LightmapData() { lightmapColor = LightmapTextureList[i] };
            }
            // The scene lightmaps are replaced here, before the per-renderer data is checked, so a
            // failure below still leaves them changed.
            LightmapSettings.lightmaps = lightmapDatas;
            #endregion

            #region dataInfo
            if (LightmapSettingDataList == null || LightmapSettingDataList.Count == 0)
            {
                string errormessage = string.Format("对象 <color=red>{0}</color> 的光照信息为空", gameObject.name);
                Debug.LogError(errormessage);
                return errormessage;
            }
            // Inactive children are included (true), and matching is purely by order: renderer i
            // takes entry i. With 3 renderers and 2 entries, nothing is applied and an error is
            // returned.
            Renderer[] renders = GetComponentsInChildren<Renderer>(true);
            if (renders.Length == LightmapSettingDataList.Count)
            {
                for (int i = 0; i < renders.Length; i++)
                {
                    renders[i].lightmapIndex = LightmapSettingDataList[i].LightmapIndex;
                    renders[i].lightmapScaleOffset = LightmapSettingDataList[i].LightmapOffsetScale;
                }
            }
            else
            {
                string errormessage = string.Format("Renderer渲染器数量<color=red>({0})</color>与lightmap信息数量<color=red>({1})</color>不匹配，无法显示", renders.Length, LightmapSettingDataList.Count);
                Debug.LogError(errormessage);
                return errormessage;
            }
            #endregion
            mLightmapLoaded = true;
            Debug.Log("LoadingLightMap: end");
            return string.Empty;
        }

        private List<Transform> PerformenceControlledObject = new List<Transform>();
        /// <summary>
        /// 控制渲染性能优化
        /// </summary>
        public void VisibleControll(bool visible)
        {
            // With an empty list this does nothing.
            foreach (var item in PerformenceControlledObject)
            {
                item.gameObject.SetActive(visible);
            }
        }

        void OnDisable()
        {
            PerformenceControlledObject.Clear();
        }
    }    
}
