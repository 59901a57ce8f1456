using UnityEngine;
using Electrotank.Electroserver5.Api;

/// <summary>
/// Team join request and its answer. The team travels as a boolean: true means Attackers, false
/// means Defenders.
/// </summary>
public class UserJoinTeamEvent : GameClientNetworkEvent
{
	/// <summary>
	/// Gets the team.
	/// </summary>
	public const string TEAM = "t";

	/// <summary>
	/// Gets a value indicating whether this join team request was successful.
	/// </summary>
	public const string SUCCESS = "s";

	/// <summary>
	/// Gets a value indicating whether the team was assigned for the teams balance.
	/// </summary>
	public const string BALANCE = "b";

	/// <summary>
	/// The team.
	/// </summary>
	public Team team;

	/// <summary>
	/// Determine wether this is a succes or not.
	/// </summary>
	public bool succes;

	/// <summary>
	/// Wether the team was assigned for the teams balance.
	/// </summary>
	public bool balance;

	public UserJoinTeamEvent() : base()
	{
	}

	public UserJoinTeamEvent(EsObject data) : base(data)
	{
		// A missing team key falls back to SMOKE.
		team = data.getBoolean(UserJoinTeamEvent.TEAM, false) ? Team.MFA : Team.SMOKE;
		succes = data.getBoolean(UserJoinTeamEvent.SUCCESS, false);
		balance = data.getBoolean(UserJoinTeamEvent.BALANCE, false);
		if (Sender != null)
		{
			// The sender's team is updated as the event is read, even when succes is false.
			Sender.UpdateTeam(team);
		}
	}

	override public EsObject ToEsObject()
	{
		EsObject obj = base.ToEsObject();
		// Action code 7; only the team is sent, since success and balance come from the server.
		obj.setByte("a", 7);
		obj.setBoolean(UserJoinTeamEvent.TEAM, team == Team.MFA);
		return obj;
	}
}
