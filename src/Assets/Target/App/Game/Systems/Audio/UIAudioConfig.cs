/*
 * Maps each eAudioType to an AudioClip stored in a ScriptableObject asset; the constructor seeds
 * one named slot per enum member, and GetClip indexes the array by the enum's int value.
 */
using System;
using UnityEngine;

namespace Assets.Target.App.Game.Systems.Audio
{
	[Serializable]
	public class AudioData
	{
		public string name;
		public AudioClip clip;
	}

	[CreateAssetMenu(menuName = "Configs/UIAudioConfig")]
	public class UIAudioConfig : ScriptableObject
	{
		public AudioData[] audios;

		/// <summary>
		/// Enum.GetNames orders by value, so with values 0 to 22 slot i gets the name of the member
		/// whose value is i; data saved in the asset replaces these defaults on load.
		/// </summary>
		public UIAudioConfig()
		{
			string[] nameArray = Enum.GetNames(typeof(eAudioType));
			audios = new AudioData[nameArray.Length];

			for (int i = 0; i < nameArray.Length; i++)
			{
				audios[i] = new AudioData()
				{
					name = nameArray[i],
				};
			}
		}

		/// <summary>
		/// ui_switch_tab is 21, so it reads audios[21]; an index past a shorter saved array returns
		/// null.
		/// </summary>
		public AudioClip GetClip(UIAudioConfig.eAudioType type)
		{
			int index = (int)type;
			if (index > -1 && index < audios.Length)
			{
				return audios[index].clip;
			}

			return null;
		}

		public enum eAudioType
		{
			bgm_battle = 0,
			bgm_loading = 1,
			bgm_main = 2,
			ui_add_build_energy = 3,
			ui_add_coin = 4,
			ui_add_score = 5,
			ui_ally_death = 6,
			ui_battle_fail = 7,
			ui_battle_win = 8,
			ui_btn_click = 9,
			ui_btn_start_battle = 10,
			ui_click_avatar = 11,
			ui_countdown = 12,
			ui_enemy_death = 13,
			ui_enter_battle = 14,
			ui_not_enough = 15,
			ui_residual_blood = 16,
			ui_restore_health = 17,
			ui_self_death = 18,
			ui_super_ready = 19,
			ui_start_countdown = 20,
			ui_switch_tab = 21,
			ui_battle_end = 22,
		}
	}
}
