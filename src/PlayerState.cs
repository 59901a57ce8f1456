using System;
using UnityEngine;

/// <summary>
/// One player's replicated state: where the player is and looks, life and armor, the action flags
/// and the damage reductions of the player's skills. The local player's state goes out as a packet
/// (ToByteArray) and the other players' states come back from packets (the byte[] constructor),
/// packed with BytePacker against the map's bounds and sealed with a Crypto checksum.
/// </summary>
public class PlayerState
{
	#region Nested types
	/// <summary>
	/// The action flags, one bit each of StateBitMask.
	/// </summary>
	[Flags]
	public enum State
	{
		IsShooting = 1 << 0,
		IsReloading = 1 << 1,
		IsSprinting = 1 << 2,
		IsLastStanding = 1 << 3,
		IsCrouching = 1 << 4,
		IsDrawing = 1 << 5,
		IsKamikazing = 1 << 6,
		IsDashing = 1 << 7,
		IsJumping = 1 << 8,
		IsMoving = 1 << 9,
		IsAiming = 1 << 10,
		IsMarked = 1 << 11,
		IsInvisible = 1 << 12,
		IsMarkedOnRadar = 1 << 13,
		IsGrounded = 1 << 14,
		IsPressingFire = 1 << 15
	}

	/// <summary>
	/// The damage multipliers the player's skills give against incoming damage (1 = no reduction),
	/// sent along so other clients compute damage against this player with them.
	/// </summary>
	public class SkillValues
	{
		public float DamageReduction = 1f;
		public float FrontalDamageReduction = 1f;
		public float ExplosiveDamageReduction = 1f;
		public float HeadDamageReduction = 1f;
		public float ChestDamageReduction = 1f;
	}
	#endregion

	#region Constants
	/// <summary>
	/// Movement speeds (units per second) are packed within -MAX_MOVE_SPEED..MAX_MOVE_SPEED on each axis.
	/// </summary>
	private const float MAX_MOVE_SPEED = 20f;

	/// <summary>
	/// Skill damage multipliers are packed within 0..MAX_SKILL_MULTIPLIER.
	/// </summary>
	private const float MAX_SKILL_MULTIPLIER = 2f;

	/// <summary>
	/// Bytes of a packet: id (varint, up to 5), time 4, position 6, yaw 2, look 3, move 4, life 1,
	/// armor 1, flags 2, shot origin 6, shot direction 3, skills 5, checksum 1.
	/// </summary>
	private const int MAX_PACKET_SIZE = 43;
	#endregion

	#region Statics
	/// <summary>
	/// When 0 or more, packets go out under this game client id instead of the state's own
	/// (NetworkRoomController sets it back to -1 for every new room).
	/// </summary>
	public static int overridenClientID = -1;
	#endregion

	#region Public members
	public int gameClientId = -1;

	/// <summary>
	/// Match time of the state in milliseconds (NetworkGameController.MatchTimestamp).
	/// </summary>
	public uint timeStamp;

	public Vector3 position;
	public Quaternion rotation = Quaternion.identity;
	public Vector3 lookDirection = Vector3.forward;

	/// <summary>
	/// Horizontal velocity in units per second.
	/// </summary>
	public Vector3 moveDirection;

	/// <summary>
	/// Life and armor as fractions of their maximum (0..1).
	/// </summary>
	public float currentLife = 1f;
	public float currentArmor;

	public Vector3 shootOrigin;
	public Vector3 shootDirection = Vector3.forward;

	/// <summary>
	/// The State flags, one bit each.
	/// </summary>
	public uint StateBitMask;

	public SkillValues Skills = new SkillValues();

	/// <summary>
	/// For a received state: whether the packet's checksum matched its content.
	/// </summary>
	public bool validChecksum;
	#endregion

	#region Constructors
	public PlayerState()
	{
	}

	/// <summary>
	/// Reads a packet written by ToByteArray against the same bounds. A missing or short packet
	/// gives a state with gameClientId -1 and validChecksum false.
	/// </summary>
	public PlayerState(byte[] p_data, MapBounds p_bounds)
	{
		if (p_data == null || p_data.Length < 2)
		{
			return;
		}

		byte[] l_bytes = (byte[])p_data.Clone();
		Crypto.Spoof(l_bytes);

		byte[] l_content = new byte[l_bytes.Length - 1];
		Array.Copy(l_bytes, l_content, l_content.Length);
		validChecksum = Crypto.Checksum(l_content) == l_bytes[l_bytes.Length - 1];

		try
		{
			Read(l_content, p_bounds);
		}
		catch (IndexOutOfRangeException)
		{
			gameClientId = -1;
			validChecksum = false;
		}
	}
	#endregion

	#region Flags
	public bool GetState(State p_state)
	{
		return (StateBitMask & (uint)p_state) != 0;
	}

	public void SetState(State p_state, bool p_value)
	{
		if (p_value)
		{
			StateBitMask |= (uint)p_state;
		}
		else
		{
			StateBitMask &= ~(uint)p_state;
		}
	}

	/// <summary>
	/// Whether other players bump into this one: a dashing player passes through.
	/// </summary>
	public bool IsSolid
	{
		get { return !GetState(State.IsDashing); }
	}
	#endregion

	#region Packing
	/// <summary>
	/// The packet of this state: positions are packed within the bounds, then a checksum byte is
	/// added and the whole is masked with Crypto.Spoof.
	/// </summary>
	public byte[] ToByteArray(MapBounds p_bounds)
	{
		byte[] l_buffer = new byte[MAX_PACKET_SIZE];
		int l_idx = 0;

		int l_id = overridenClientID >= 0 ? overridenClientID : gameClientId;
		l_idx = BytePacker.PackVarInt(l_buffer, l_idx, (uint)Mathf.Max(l_id, 0));
		l_idx = BytePacker.PackInt(l_buffer, l_idx, timeStamp);
		l_idx = BytePacker.PackLargePoint(l_buffer, l_idx, position, p_bounds.Min, p_bounds.Max);
		l_idx = BytePacker.PackFloat(l_buffer, l_idx, Mathf.Repeat(rotation.eulerAngles.y, 360f), 0f, 360f);
		l_idx = BytePacker.PackDirection(l_buffer, l_idx, lookDirection, false);
		l_idx = BytePacker.PackMediumPoint(l_buffer, l_idx, moveDirection, MoveMin, MoveMax);
		l_idx = BytePacker.PackSmallFloat(l_buffer, l_idx, currentLife, 0f, 1f);
		l_idx = BytePacker.PackSmallFloat(l_buffer, l_idx, currentArmor, 0f, 1f);
		l_idx = BytePacker.PackShort(l_buffer, l_idx, (ushort)StateBitMask);
		l_idx = BytePacker.PackLargePoint(l_buffer, l_idx, shootOrigin, p_bounds.Min, p_bounds.Max);
		l_idx = BytePacker.PackDirection(l_buffer, l_idx, shootDirection, false);
		l_idx = BytePacker.PackSmallFloat(l_buffer, l_idx, Skills.DamageReduction, 0f, MAX_SKILL_MULTIPLIER);
		l_idx = BytePacker.PackSmallFloat(l_buffer, l_idx, Skills.FrontalDamageReduction, 0f, MAX_SKILL_MULTIPLIER);
		l_idx = BytePacker.PackSmallFloat(l_buffer, l_idx, Skills.ExplosiveDamageReduction, 0f, MAX_SKILL_MULTIPLIER);
		l_idx = BytePacker.PackSmallFloat(l_buffer, l_idx, Skills.HeadDamageReduction, 0f, MAX_SKILL_MULTIPLIER);
		l_idx = BytePacker.PackSmallFloat(l_buffer, l_idx, Skills.ChestDamageReduction, 0f, MAX_SKILL_MULTIPLIER);

		byte[] l_packet = new byte[l_idx + 1];
		Array.Copy(l_buffer, l_packet, l_idx);
		byte[] l_content = new byte[l_idx];
		Array.Copy(l_buffer, l_content, l_idx);
		l_packet[l_idx] = Crypto.Checksum(l_content);
		Crypto.Spoof(l_packet);
		return l_packet;
	}

	private void Read(byte[] p_content, MapBounds p_bounds)
	{
		int l_idx = 0;
		uint l_id;
		l_idx = BytePacker.UnpackVarInt(p_content, l_idx, out l_id);
		gameClientId = (int)l_id;
		l_idx = BytePacker.UnpackInt(p_content, l_idx, out timeStamp);
		l_idx = BytePacker.UnpackLargePoint(p_content, l_idx, out position, p_bounds.Min, p_bounds.Max);
		float l_yaw;
		l_idx = BytePacker.UnpackFloat(p_content, l_idx, out l_yaw, 0f, 360f);
		rotation = Quaternion.Euler(0f, l_yaw, 0f);
		l_idx = BytePacker.UnpackDirection(p_content, l_idx, out lookDirection);
		l_idx = BytePacker.UnpackMediumPoint(p_content, l_idx, out moveDirection, MoveMin, MoveMax);
		l_idx = BytePacker.UnpackSmallFloat(p_content, l_idx, out currentLife, 0f, 1f);
		l_idx = BytePacker.UnpackSmallFloat(p_content, l_idx, out currentArmor, 0f, 1f);
		ushort l_flags;
		l_idx = BytePacker.UnpackShort(p_content, l_idx, out l_flags);
		StateBitMask = l_flags;
		l_idx = BytePacker.UnpackLargePoint(p_content, l_idx, out shootOrigin, p_bounds.Min, p_bounds.Max);
		l_idx = BytePacker.UnpackDirection(p_content, l_idx, out shootDirection);
		l_idx = BytePacker.UnpackSmallFloat(p_content, l_idx, out Skills.DamageReduction, 0f, MAX_SKILL_MULTIPLIER);
		l_idx = BytePacker.UnpackSmallFloat(p_content, l_idx, out Skills.FrontalDamageReduction, 0f, MAX_SKILL_MULTIPLIER);
		l_idx = BytePacker.UnpackSmallFloat(p_content, l_idx, out Skills.ExplosiveDamageReduction, 0f, MAX_SKILL_MULTIPLIER);
		l_idx = BytePacker.UnpackSmallFloat(p_content, l_idx, out Skills.HeadDamageReduction, 0f, MAX_SKILL_MULTIPLIER);
		BytePacker.UnpackSmallFloat(p_content, l_idx, out Skills.ChestDamageReduction, 0f, MAX_SKILL_MULTIPLIER);
	}

	private static Vector3 MoveMin
	{
		get { return new Vector3(-MAX_MOVE_SPEED, -MAX_MOVE_SPEED, -MAX_MOVE_SPEED); }
	}

	private static Vector3 MoveMax
	{
		get { return new Vector3(MAX_MOVE_SPEED, MAX_MOVE_SPEED, MAX_MOVE_SPEED); }
	}
	#endregion

	public override string ToString()
	{
		return string.Format("[PlayerState: gameClientId={0}, timeStamp={1}, position={2}, life={3}, armor={4}, flags={5}]", gameClientId, timeStamp, position, currentLife, currentArmor, StateBitMask);
	}
}
