/*
 * Holds four lookup tables for a hero, covering weapon, item, effect and audio entries, each
 * mapping a named entry to a ManifestType and an asset bundle name. Each table is three parallel
 * serialized lists kept in step by index: entry i of the name list pairs with entry i of the
 * manifest list and the bundle-name list. Each Find method takes the first matching name and
 * returns the paired values. It returns false, with ManifestType.none and null, when the name is
 * None, a list is empty or the index is past a shorter list.
 */
using Plugins.MobaEditor.Scripts.AssetBundle;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Config
{
    /// <summary>
    /// CreateAssetMenu adds a Create &gt; Configs &gt; HeroConfig item in the Unity editor that
    /// makes a new asset with the default file name Config.
    /// </summary>
    [CreateAssetMenu(menuName = "Configs/HeroConfig", fileName = "Config")]

    [System.Serializable]
    public class HeroConfig: BaseConfig
    {
        #region Weapon

        /// <summary>
        /// Unity serializes these enum fields by their int value, so renumbering an existing member
        /// changes what already saved lists refer to.
        /// </summary>
        public enum WeaponConfigName
        {
            None = 0,
            Default = 1,
            Super = 2,
        }

        /// <summary>
        /// Must stay index-aligned with WeaponConfigManifestList and
        /// WeaponConfigAssetBundleNameList; adding or removing an entry here without the matching
        /// entries shifts every later pairing.
        /// </summary>
        public List<WeaponConfigName> WeaponConfigNameList = new List<WeaponConfigName>();


        public List<ManifestType> WeaponConfigManifestList = new List<ManifestType>();

        public List<string> WeaponConfigAssetBundleNameList = new List<string>();

        /// <summary>
        /// Outputs are set to their fail values first and only overwritten at the end, so every
        /// false return leaves ManifestType.none and null. Example: names [Default, Super],
        /// manifests [A, B], bundle names ["w1"]; finding Super gives index 1, which passes the
        /// manifest check but fails the bundle-name check (count 1), so it returns false.
        /// </summary>
        public bool FindWeaponConfig(WeaponConfigName findName, out ManifestType manifest, out string assetBundleName)
        {
            manifest = ManifestType.none;
            assetBundleName = null;
            if (findName == WeaponConfigName.None)
                return false;

            if (WeaponConfigNameList.Count == 0 || WeaponConfigManifestList.Count == 0 || WeaponConfigAssetBundleNameList.Count == 0)
                return false;

            // FindIndex returns the first match, so if a name appears twice the later entry is
            // never returned; a missing name gives -1 and the next check rejects it.
            var index = WeaponConfigNameList.FindIndex(item => item == findName);
            if (index < 0 || index >= WeaponConfigManifestList.Count)
                return false;

            if (index < 0 || index >= WeaponConfigAssetBundleNameList.Count)
                return false;

            manifest = WeaponConfigManifestList[index];
            assetBundleName = WeaponConfigAssetBundleNameList[index];

            return true;
        }

        #endregion

        #region Item

        public enum ItemConfigName
        {
            None = 0,
            Default = 1,
        }

        /// <summary>
        /// Same three-list, index-aligned layout as the weapon table, read by FindItemConfig.
        /// </summary>
        public List<ItemConfigName> ItemConfigNameList = new List<ItemConfigName>();


        public List<ManifestType> ItemConfigManifestList = new List<ManifestType>();

        public List<string> ItemConfigAssetBundleNameList = new List<string>();

        /// <summary>
        /// Works like FindWeaponConfig over the item lists: None or any empty list returns false,
        /// otherwise the first matching index must exist in both other lists.
        /// </summary>
        public bool FindItemConfig(ItemConfigName findName, out ManifestType manifest, out string assetBundleName)
        {
            manifest = ManifestType.none;
            assetBundleName = null;
            if (findName == ItemConfigName.None)
                return false;

            if (ItemConfigNameList.Count == 0 || ItemConfigManifestList.Count == 0 || ItemConfigAssetBundleNameList.Count == 0)
                return false;

            var index = ItemConfigNameList.FindIndex(item => item == findName);
            if (index < 0 || index >= ItemConfigManifestList.Count)
                return false;

            if (index < 0 || index >= ItemConfigAssetBundleNameList.Count)
                return false;

            manifest = ItemConfigManifestList[index];
            assetBundleName = ItemConfigAssetBundleNameList[index];

            return true;
        }

        #endregion

        #region EffectConfig

        public enum EffectConfigName
        {
            None = 0,
            Default = 1,
        }

        public List<EffectConfigName> EffectConfigNameList = new List<EffectConfigName>();


        public List<ManifestType> EffectConfigManifestList = new List<ManifestType>();

        public List<string> EffectConfigAssetBundleNameList = new List<string>();

        /// <summary>
        /// Works like FindWeaponConfig over the effect lists, with the same fail values on every
        /// false return.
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

        public enum AudioSourceName
        {
            None = 0,
            Default = 1,
        }

        public List<AudioSourceName> AudioSourceNameList = new List<AudioSourceName>();


        public List<ManifestType> AudioSourceManifestList = new List<ManifestType>();

        public List<string> AudioSourceAssetBundleNameList = new List<string>();
        /// <summary>
        /// Works like FindWeaponConfig over the audio lists; a name whose index lies past the end
        /// of a shorter list is treated as not found.
        /// </summary>
        public bool FindAudioSource(AudioSourceName findName, out ManifestType manifest, out string assetBundleName)
        {
            manifest = ManifestType.none;
            assetBundleName = null;
            if (findName == AudioSourceName.None)
                return false;

            if (AudioSourceNameList.Count == 0 || AudioSourceManifestList.Count == 0 || AudioSourceAssetBundleNameList.Count == 0)
                return false;

            var index = AudioSourceNameList.FindIndex(item => item == findName);
            if (index < 0 || index >= AudioSourceManifestList.Count)
                return false;

            if (index < 0 || index >= AudioSourceAssetBundleNameList.Count)
                return false;

            manifest = AudioSourceManifestList[index];
            assetBundleName = AudioSourceAssetBundleNameList[index];

            return true;
        }

        #endregion

    }
}
