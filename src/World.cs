using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The world's shared constants: the layer masks rays and overlaps test against, the spawn
/// protection time, where dead players are parked, and the surface tags.
/// </summary>
public static class World
{
	#region Constants
	/// <summary>
	/// Seconds of spawn protection: hits on a newly spawned player are ignored meanwhile.
	/// </summary>
	public const float INVINCIBLE_TIME = 3f;

	/// <summary>
	/// Where a dead or not yet placed player is kept, far below every map.
	/// </summary>
	public static readonly Vector3 DEAD_POSITION = new Vector3(0f, -5000f, 0f);

	/// <summary>
	/// Damage (in life points) below x shows the small blood effect, below y the medium one, and
	/// from y the large one.
	/// </summary>
	public static readonly Vector2 BloodParticleRange = new Vector2(20f, 50f);
	#endregion

	#region Layer masks
	/// <summary>
	/// Scene geometry bullets and explosions hit.
	/// </summary>
	public static int AllShootableLayers
	{
		get { return Layer("Default") | Layer("Shootable"); }
	}

	/// <summary>
	/// Everything a player walks on or bumps into.
	/// </summary>
	public static int AllPlayerCollisionLayers
	{
		get { return Layer("Default") | Layer("Shootable") | Layer("player_colision"); }
	}

	/// <summary>
	/// The hit boxes of the players' bodies.
	/// </summary>
	public static int bodyPartLayer
	{
		get { return Layer("BodyPart"); }
	}

	/// <summary>
	/// Geometry that only blocks players (invisible walls).
	/// </summary>
	public static int playerCollisionLayer
	{
		get { return Layer("player_colision"); }
	}

	/// <summary>
	/// Geometry that both blocks players and stops shots.
	/// </summary>
	public static int shootableAndPlayerCollisionLayer
	{
		get { return Layer("Default"); }
	}

	/// <summary>
	/// The other team's characters.
	/// </summary>
	public static int enemyLayer
	{
		get { return Layer("Enemy"); }
	}

	/// <summary>
	/// What only the replays of other players' shots hit: the local player's own body.
	/// </summary>
	public static int shootableBy3rd
	{
		get { return Layer("Player"); }
	}

	private static int Layer(string p_name)
	{
		int l_layer = LayerMask.NameToLayer(p_name);
		return l_layer < 0 ? 0 : 1 << l_layer;
	}
	#endregion

	/// <summary>
	/// The surface tags (GameSystem.TagType without the spawn blockers), for sounds per surface.
	/// </summary>
	public static class MaterialTags
	{
		public static readonly string[] All = Enum.GetNames(typeof(GameSystem.TagType)).Where(p_tag => !p_tag.EndsWith("SpawnBlock")).ToArray();
	}
}
