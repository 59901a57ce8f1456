using Branevia.Ballistic.Business.Notification;
using UnityEngine;

/// <summary>
/// The 3D soldier preview of the hero screens (the soldier model is placed under it): keeps the team color the
/// player picked (blue at first) and puts it on the soldier's parts.
/// </summary>
public class SoldierViewer : MonoBehaviour
{
	/// <summary>The camera the preview is seen through; Soldier3dView gives it the background camera when unset.</summary>
	public Camera RayCamera;

	private bool m_blueSkin = true;

	/// <summary>Picks the blue (true) or red (false) team color and puts it on the soldier.</summary>
	public void ChangeSkinColors(bool p_blueSkin)
	{
		m_blueSkin = p_blueSkin;
		RefreshSkinColor();
	}

	/// <summary>Puts the picked team color on the soldier now under the viewer (e.g. after a new model loaded).</summary>
	public void RefreshSkinColor()
	{
		foreach (SoldierViewSkinController l_skin in GetComponentsInChildren<SoldierViewSkinController>(true))
		{
			l_skin.SetTeamColor(m_blueSkin);
		}
	}
}
