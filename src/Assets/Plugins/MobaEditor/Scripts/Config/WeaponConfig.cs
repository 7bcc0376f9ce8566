/*
 * Holds lookup tables for a weapon. Projectiles and effects map a named entry to a ManifestType
 * and an asset bundle name through three index-aligned lists, and audio maps an AudioSourceType to
 * an AudioSourceName through two. Each Find method returns the first match's paired values. It
 * returns false with default outputs when the key is None, a list is empty or the index is past a
 * shorter list. LifeTimeBindNodeName is a standalone string with no lookup.
 */
using Plugins.MobaEditor.Scripts.AssetBundle;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Config
{
    [CreateAssetMenu(menuName = "Configs/WeaponConfig", fileName = "Config")]
    [System.Serializable]
    public class WeaponConfig : BaseConfig
    {
        #region Projectile

        /// <summary>
        /// Serialized by int value, so keep existing member numbers fixed; ProjectileNameList
        /// entries refer to these numbers.
        /// </summary>
        public enum ProjectileName
        {
            None = 0,

            Default = 1,
            Default_Enemy = 2,
        }


        public string LifeTimeBindNodeName;

        /// <summary>
        /// Index-aligned with ProjectileManifestList and ProjectileAssetBundleNameList; entry i of
        /// each describes the same projectile.
        /// </summary>
        public List<ProjectileName> ProjectileNameList = new List<ProjectileName>();


        public List<ManifestType> ProjectileManifestList = new List<ManifestType>();

        public List<string> ProjectileAssetBundleNameList = new List<string>();

        /// <summary>
        /// Example: names [Default, Default_Enemy], manifests [A, B], bundle names ["p1", "p2"];
        /// finding Default_Enemy gives index 1 and returns B and "p2". None returns false before
        /// any list is read.
        /// </summary>
        public bool FindProjectile(ProjectileName findName, out ManifestType manifest, out string assetBundleName)
        {
            manifest = ManifestType.none;
            assetBundleName = null;
            if (findName == ProjectileName.None)
                return false;

            if (ProjectileNameList.Count == 0 || ProjectileManifestList.Count == 0 || ProjectileAssetBundleNameList.Count == 0)
                return false;

            var index = ProjectileNameList.FindIndex(item => item == findName);
            if (index < 0 || index >= ProjectileManifestList.Count)
                return false;

            if (index < 0 || index >= ProjectileAssetBundleNameList.Count)
                return false;

            manifest = ProjectileManifestList[index];
            assetBundleName = ProjectileAssetBundleNameList[index];

            return true;
        }

        #endregion

        #region EffectConfig

        public enum EffectConfigName
        {
            None = 0,
            Impact_Body = 1,
            Impact_Object = 2,
            Disappear = 3,
            Muzzle_Flare = 4,
        }

        public List<EffectConfigName> EffectConfigNameList = new List<EffectConfigName>();


        public List<ManifestType> EffectConfigManifestList = new List<ManifestType>();

        public List<string> EffectConfigAssetBundleNameList = new List<string>();

        /// <summary>
        /// Same lookup as FindProjectile over the three effect lists; a duplicate effect name
        /// resolves to its first entry.
        /// </summary>
        public bool FindEffectConfig(EffectConfigName findName, out ManifestType manifest, out string assetBundleName)
        {
            manifest = ManifestType.none;
            assetBundleName = null;
            if (findName == EffectConfigName.None)
                return false;

            if (EffectConfigNameList.Count == 0 || EffectConfigManifestList.Count == 0 || EffectConfigAssetBundleNameList.Count == 0)
                return false;

            var index = EffectConfigNameList.FindIndex(item => item == findName);
            if (index < 0 || index >= EffectConfigManifestList.Count)
                return false;

            if (index < 0 || index >= EffectConfigAssetBundleNameList.Count)
                return false;

            manifest = EffectConfigManifestList[index];
            assetBundleName = EffectConfigAssetBundleNameList[index];

            return true;
        }

        #endregion

        #region AudioSource

        /// <summary>
        /// AudioSourceType is the lookup key and AudioSourceName the value; the two lists below
        /// pair them by index.
        /// </summary>
        public enum AudioSourceType
        {
            None = 0,

            Muzzle_Flare = 1,
            Disappear = 2,
            Impact_Body = 3,
            Impact_Object = 4,
        }

        public enum AudioSourceName
        {
            None = 0,
            two_gun = 1,
            rocket = 2,
            shotgun = 3,
            super_shotgun = 4,
            boom = 5,
        }

        public List<AudioSourceType> AudioSourceTypeList = new List<AudioSourceType>();

        public List<AudioSourceName> AudioSourceNameList = new List<AudioSourceName>();

        /// <summary>
        /// Example: types [Muzzle_Flare, Impact_Body], names [rocket, boom]; asking for Impact_Body
        /// finds index 1 and returns boom. A type not in the list, or one whose index is beyond
        /// AudioSourceNameList, returns false with AudioSourceName.None.
        /// </summary>
        public bool FindAudioSource(AudioSourceType audioSourceType, out AudioSourceName audioSourceName)
        {
            audioSourceName = AudioSourceName.None;
            if (audioSourceType == AudioSourceType.None)
                return false;

            if (AudioSourceTypeList.Count == 0 || AudioSourceNameList.Count == 0)
                return false;

            var index = AudioSourceTypeList.FindIndex(item => item == audioSourceType);

            if (index < 0 || index >= AudioSourceNameList.Count)
                return false;

            audioSourceName = AudioSourceNameList[index];
            return true;
        }

        #endregion
    }
}
