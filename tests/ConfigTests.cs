/*
 * Checks the lookups of hero and weapon config assets and the seeded UI audio table. Each config
 * keeps parallel lists: one of names, and at matching indices one of manifest types and one of
 * asset bundle names, or one of sound names. A lookup finds the requested name's index and reads
 * the other lists there. The tests cover hits, entries named None, missing names and lists shorter
 * than the name list.
 */
using Assets.Plugins.MobaEditor.Scripts.Config;
using Assets.Target.App.Game.Systems.Audio;
using Plugins.MobaEditor.Scripts.AssetBundle;
using UnityEngine;
using Xunit;

public class ConfigTests
{
    [Fact]
    public void ConfigsFindBundleAndSoundByEntryName()
    {
        // Configs are ScriptableObjects, so they are made with CreateInstance and filled list by
        // list; the lists must be filled in step so that each index describes one entry.
        var hero = ScriptableObject.CreateInstance<HeroConfig>();
        hero.WeaponConfigNameList.AddRange(new[] { HeroConfig.WeaponConfigName.Default, HeroConfig.WeaponConfigName.Super });
        hero.WeaponConfigManifestList.AddRange(new[] { ManifestType.none, ManifestType.none });
        hero.WeaponConfigAssetBundleNameList.AddRange(new[] { "weapon_default", "weapon_super" });
        hero.ItemConfigNameList.Add(HeroConfig.ItemConfigName.Default);
        hero.ItemConfigManifestList.Add(ManifestType.none);
        hero.ItemConfigAssetBundleNameList.Add("item_default");
        ManifestType manifest;
        string bundle;
        // Super is at index 1 of the name list, so its bundle is the second bundle name.
        Assert.True(hero.FindWeaponConfig(HeroConfig.WeaponConfigName.Super, out manifest, out bundle));
        Assert.Equal("weapon_super", bundle);
        Assert.True(hero.FindItemConfig(HeroConfig.ItemConfigName.Default, out manifest, out bundle));
        Assert.Equal("item_default", bundle);

        var weapon = ScriptableObject.CreateInstance<WeaponConfig>();
        weapon.ProjectileNameList.AddRange(new[] { WeaponConfig.ProjectileName.Default, WeaponConfig.ProjectileName.Default_Enemy });
        weapon.ProjectileManifestList.AddRange(new[] { ManifestType.none, ManifestType.none });
        weapon.ProjectileAssetBundleNameList.AddRange(new[] { "bullet", "bullet_enemy" });
        weapon.AudioSourceTypeList.AddRange(new[] { WeaponConfig.AudioSourceType.Muzzle_Flare, WeaponConfig.AudioSourceType.Impact_Body });
        weapon.AudioSourceNameList.AddRange(new[] { WeaponConfig.AudioSourceName.shotgun, WeaponConfig.AudioSourceName.boom });
        WeaponConfig.AudioSourceName sound;
        Assert.True(weapon.FindProjectile(WeaponConfig.ProjectileName.Default_Enemy, out manifest, out bundle));
        Assert.Equal("bullet_enemy", bundle);
        // Weapon audio pairs a source type with a sound name at the same index, rather than with a
        // bundle.
        Assert.True(weapon.FindAudioSource(WeaponConfig.AudioSourceType.Impact_Body, out sound));
        Assert.Equal(WeaponConfig.AudioSourceName.boom, sound);
    }

    [Fact]
    public void LookupsFailForNoneMissingEmptyOrShortLists()
    {
        var hero = ScriptableObject.CreateInstance<HeroConfig>();
        ManifestType manifest;
        string bundle;
        // With every list empty, nothing is found.
        Assert.False(hero.FindEffectConfig(HeroConfig.EffectConfigName.Default, out manifest, out bundle));
        hero.AudioSourceNameList.AddRange(new[] { HeroConfig.AudioSourceName.None, HeroConfig.AudioSourceName.Default });
        hero.AudioSourceManifestList.Add(ManifestType.none);
        hero.AudioSourceAssetBundleNameList.Add("none");
        // An entry named None is never a hit, even when present.
        Assert.False(hero.FindAudioSource(HeroConfig.AudioSourceName.None, out manifest, out bundle));
        Assert.Null(bundle);
        // Default is at index 1 but the bundle list has one entry, so the lookup fails and leaves
        // bundle null instead of reading past the list.
        Assert.False(hero.FindAudioSource(HeroConfig.AudioSourceName.Default, out manifest, out bundle));
        Assert.Null(bundle);
        hero.WeaponConfigNameList.AddRange(new[] { HeroConfig.WeaponConfigName.Default, HeroConfig.WeaponConfigName.Super });
        hero.WeaponConfigManifestList.AddRange(new[] { ManifestType.none, ManifestType.none });
        hero.WeaponConfigAssetBundleNameList.Add("weapon_default");
        Assert.False(hero.FindWeaponConfig(HeroConfig.WeaponConfigName.Super, out manifest, out bundle));
        Assert.Null(bundle);
        hero.ItemConfigNameList.Add(HeroConfig.ItemConfigName.None);
        hero.ItemConfigManifestList.Add(ManifestType.none);
        hero.ItemConfigAssetBundleNameList.Add("none");
        // A name absent from the list fails.
        Assert.False(hero.FindItemConfig(HeroConfig.ItemConfigName.Default, out manifest, out bundle));

        var weapon = ScriptableObject.CreateInstance<WeaponConfig>();
        weapon.AudioSourceTypeList.AddRange(new[] { WeaponConfig.AudioSourceType.None, WeaponConfig.AudioSourceType.Disappear });
        weapon.AudioSourceNameList.Add(WeaponConfig.AudioSourceName.rocket);
        WeaponConfig.AudioSourceName sound;
        Assert.False(weapon.FindAudioSource(WeaponConfig.AudioSourceType.None, out sound));
        Assert.False(weapon.FindAudioSource(WeaponConfig.AudioSourceType.Impact_Object, out sound));
        // Disappear's index has no sound name, so the lookup fails and sets sound to None.
        Assert.False(weapon.FindAudioSource(WeaponConfig.AudioSourceType.Disappear, out sound));
        Assert.Equal(WeaponConfig.AudioSourceName.None, sound);
    }

    [Fact]
    public void UIAudioTableIsSeededFromTypesAndGivesClipByType()
    {
        // A new UI audio config already holds one slot per audio type, named after that type; a
        // clip goes into the slot at the type's index.
        var config = ScriptableObject.CreateInstance<UIAudioConfig>();
        var click = new AudioClip();
        config.audios[(int)UIAudioConfig.eAudioType.ui_btn_click].clip = click;
        Assert.Equal(23, config.audios.Length);
        Assert.Equal("ui_battle_end", config.audios[22].name);
        Assert.Same(click, config.GetClip(UIAudioConfig.eAudioType.ui_btn_click));
        // An unassigned slot gives null, and a type value past the table's 23 entries also gives
        // null instead of throwing.
        Assert.Null(config.GetClip(UIAudioConfig.eAudioType.bgm_main));
        Assert.Null(config.GetClip((UIAudioConfig.eAudioType)23));
    }
}
