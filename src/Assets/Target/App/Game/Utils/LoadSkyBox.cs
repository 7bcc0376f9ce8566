/*
 * Sets the serialized material as the scene skybox on Load, if one is assigned.
 */
using UnityEngine;

namespace Assets.Target.App.Game.Utils
{
	public class LoadSkyBox: MonoBehaviour
	{
		[SerializeField]
		Material m_Skybox;

		public void Load()
		{
			if (m_Skybox != null)
				RenderSettings.skybox = m_Skybox;
		}
	}
}
