using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using com.branevia.ballistic.model.item.game.weapon;

/// <summary>
/// A player's death, as the game plugin reports it (NetworkGameAction.DIE); the sender is the
/// player who died. It names the killer and how the kill was made, with the kill's bonuses and
/// the players who assisted. Reading it marks the dead player unspawned and counts the death and
/// the kill on the two game clients.
/// </summary>
public class DieEvent : GameClientNetworkEvent
{
	#region Keys
	private const string KILLER_ID = "k";
	private const string HEADSHOT = "h";
	private const string WEAPON_CLASS = "w";
	private const string WEAPON_MODEL = "m";
	private const string SHOOTER_POSITION = "s";
	private const string KILLER_KILL_STREAK = "ks";
	private const string KILLER_MULTI_KILL = "mk";
	private const string KILLER_SCORE = "ps";
	private const string AVENGER_KILL = "ak";
	private const string SAVIOR_KILL = "sk";
	private const string DEFENSE_KILL = "dk";
	private const string BACKSTAB = "b";
	private const string ADDITIONAL_PLAYERS = "ap";
	private const string ADDITIONAL_PLAYERS_SCORES = "as";
	#endregion

	#region Public members
	/// <summary>
	/// Game client id of the killer; -1 when the death has no killer.
	/// </summary>
	public int killerId = -1;

	/// <summary>
	/// The killer's game client, when known.
	/// </summary>
	public GameClient killer;

	public HeadshotType headshot = HeadshotType.None;
	public WeaponCategory weaponCategory;
	public string weaponModel = string.Empty;
	public Vector3 shooterPosition;

	/// <summary>
	/// Kills in a row of the killer, this one included.
	/// </summary>
	public int killerKillStreak;

	/// <summary>
	/// Kills the killer made in quick succession, this one included (2 is a double kill).
	/// </summary>
	public int killerMultiKill;

	public bool avengerKill;
	public bool saviorKill;
	public bool defenseKill;
	public bool isBackstab;

	/// <summary>
	/// The players who assisted the kill, with the points each earned; null when none did.
	/// </summary>
	public List<AdditionalScorer> AdditionalPlayers;
	#endregion

	#region Constructors
	/// <summary>
	/// A death raised on the client itself (the end of the match).
	/// </summary>
	public DieEvent()
	{
	}

	public DieEvent(EsObject data) : base(data)
	{
		killerId = data.getInteger(KILLER_ID, -1);
		killer = NetworkManager.networkManager.gameController.GetClient(killerId);
		headshot = (HeadshotType)data.getByte(HEADSHOT, (byte)HeadshotType.None);
		weaponCategory = (WeaponCategory)data.getByte(WEAPON_CLASS, 0);
		weaponModel = data.getString(WEAPON_MODEL, string.Empty);

		float[] l_position = data.getFloatArray(SHOOTER_POSITION, new float[3]);
		shooterPosition = new Vector3(l_position[0], l_position[1], l_position[2]);

		killerKillStreak = data.getInteger(KILLER_KILL_STREAK, 0);
		killerMultiKill = data.getInteger(KILLER_MULTI_KILL, 0);
		avengerKill = data.getBoolean(AVENGER_KILL, false);
		saviorKill = data.getBoolean(SAVIOR_KILL, false);
		defenseKill = data.getBoolean(DEFENSE_KILL, false);
		isBackstab = data.getBoolean(BACKSTAB, false);

		// Assisters are paired by index with their points; arrays of different lengths are ignored.
		int[] l_ids = data.getIntegerArray(ADDITIONAL_PLAYERS, null);
		int[] l_scores = data.getIntegerArray(ADDITIONAL_PLAYERS_SCORES, null);
		if (l_ids != null && l_scores != null && l_ids.Length == l_scores.Length && l_ids.Length > 0)
		{
			AdditionalPlayers = new List<AdditionalScorer>();
			for (int i = 0; i < l_ids.Length; i++)
			{
				AdditionalPlayers.Add(new AdditionalScorer(l_ids[i], l_scores[i]));
			}
		}

		if (Sender == null)
		{
			return;
		}

		Sender.spawned = false;
		Sender.deaths++;

		// A death by one's own hand (suicide, falling out of the map) counts no kill.
		if (killer != null && killer != Sender)
		{
			killer.kills++;
			killer.score = data.getInteger(KILLER_SCORE, killer.score);
		}
	}
	#endregion

	/// <summary>
	/// Whether the kill was a headshot of any kind.
	/// </summary>
	public bool isHeadshot
	{
		get { return headshot != HeadshotType.None; }
	}

	public override string ToString()
	{
		return "DieEvent[SenderId=" + SenderId + ",killerId=" + killerId + ",weaponModel=" + weaponModel + ",headshot=" + headshot + "]";
	}
}
