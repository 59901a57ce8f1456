// Stand-in for the game engine's scripting API (UnityEngine): LayerMask and the project's layer names.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A bit mask of layers (bit n = layer n). Layer names come from a fixed table: the engine's built-in layers
	/// (0 Default, 1 TransparentFX, 2 Ignore Raycast, 4 Water, 5 UI) and the game's own layers from 8 up.
	/// </summary>
	[Serializable]
	public struct LayerMask
	{
		private static readonly string[] s_names =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Player", "Enemy", "Buddy", "BodyPart", "Shootable", "player_colision", "DeadBody", "Ragdoll",
			"Weapons", "ThirdPersonMeshes", "3DHUD", "CapturePoint"
		};

		private int m_mask;

		/// <summary>The layer number of a named layer, -1 for an unknown name.</summary>
		public static int NameToLayer(string p_layerName)
		{
			if (string.IsNullOrEmpty(p_layerName))
			{
				return -1;
			}
			return Array.IndexOf(s_names, p_layerName);
		}

		/// <summary>The mask with the bits of the named layers set (unknown names add nothing).</summary>
		public static int GetMask(params string[] p_layerNames)
		{
			int l_mask = 0;
			foreach (string l_name in p_layerNames)
			{
				int l_layer = NameToLayer(l_name);
				if (l_layer >= 0)
				{
					l_mask |= 1 << l_layer;
				}
			}
			return l_mask;
		}

		public static implicit operator int(LayerMask p_mask)
		{
			return p_mask.m_mask;
		}

		public static implicit operator LayerMask(int p_mask)
		{
			LayerMask l_mask;
			l_mask.m_mask = p_mask;
			return l_mask;
		}
	}
}
