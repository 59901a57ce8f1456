/*
 * Death-event heatmap marker placed at the position from its setup data.
 */
using System.Collections;
using UnityEngine;
using com.branevia.ballistic.model.item.game.weapon;

public class OnDieHeatmapBit : HeatmapInfoBit
{
	public bool WasHeadShot;
	public Vector3 Position;
	public Vector3 ShooterPosition;
	public WeaponCategory Weapon;
	public BodyElement BodyPart;
	public HitEffect Effect;

	public override void PositionSelf()
	{
		transform.position = Position;
	}

	public override void Setup(Hashtable p_data)
	{
		// Expects key "v" to hold a boxed Vector3; a missing key yields null and the unbox throws.
		Position = (Vector3)p_data["v"];
		PositionSelf();
	}
}
