using UnityEngine;

namespace Branevia.Ballistic.Business.Notification
{
	/// <summary>
	/// On a part of the 3D soldier shown in the menus: puts the blue or the red team color on the renderers of
	/// its object and children (their materials' TeamColorProperty).
	/// </summary>
	public class SoldierViewSkinController : MonoBehaviour
	{
		/// <summary>Scene data: the material color property that carries the team color.</summary>
		public string TeamColorProperty = "_TeamColor";
		public Color BlueTeamColor = new Color(0.25f, 0.5f, 1f, 1f);
		public Color RedTeamColor = new Color(1f, 0.3f, 0.25f, 1f);

		/// <summary>Puts the blue (true) or the red (false) team color on the soldier part.</summary>
		public void SetTeamColor(bool p_blueTeam)
		{
			foreach (Renderer l_renderer in GetComponentsInChildren<Renderer>(true))
			{
				l_renderer.material.SetColor(TeamColorProperty, p_blueTeam ? BlueTeamColor : RedTeamColor);
			}
		}
	}
}
