using System;
using LitJson;

/// <summary>
/// What a player shows friends about himself: status, rating, league, screen name, the brackets
/// he owns heroes in and whether he is in a party. It travels as the JSON status text of the
/// player's XMPP presence (JSONString / GetCustomPresence).
/// </summary>
public class XmppCustomPresence
{
	private string m_statusMessage;

	public XmppCustomPresence() : this(PlayerStatus.Status.Offline, 0, 0, 0, string.Empty, null, new byte[0], false)
	{
	}

	public XmppCustomPresence(PlayerStatus.Status p_status, int p_rating, int p_league, int p_subLeague, string p_statusMessage, string p_screenName, byte[] p_bracket, bool p_hasParty)
	{
		Status = p_status;
		Rating = p_rating;
		League = p_league;
		SubLeague = p_subLeague;
		m_statusMessage = p_statusMessage;
		ScreenName = p_screenName;
		Bracket = p_bracket;
		HasParty = p_hasParty;
	}

	#region Values

	public PlayerStatus.Status Status { get; private set; }

	public int Rating { get; private set; }

	public int League { get; private set; }

	public int SubLeague { get; private set; }

	public string ScreenName { get; private set; }

	/// <summary>
	/// The level brackets the player owns heroes for.
	/// </summary>
	public byte[] Bracket { get; private set; }

	public bool HasParty { get; private set; }

	public void SetBracket(byte[] p_bracket)
	{
		Bracket = p_bracket;
	}

	#endregion

	#region Comparison

	/// <summary>
	/// Equal when every value is equal (brackets element by element), so an unchanged presence
	/// is not sent again.
	/// </summary>
	public override bool Equals(object p_other)
	{
		XmppCustomPresence other = p_other as XmppCustomPresence;
		if (other == null
			|| other.Status != Status
			|| other.Rating != Rating
			|| other.League != League
			|| other.SubLeague != SubLeague
			|| other.m_statusMessage != m_statusMessage
			|| other.ScreenName != ScreenName
			|| other.HasParty != HasParty
			|| other.Bracket.Length != Bracket.Length)
		{
			return false;
		}
		for (int i = 0; i < Bracket.Length; ++i)
		{
			if (other.Bracket[i] != Bracket[i])
			{
				return false;
			}
		}
		return true;
	}

	public override int GetHashCode()
	{
		return Status.GetHashCode() ^ Rating ^ (ScreenName == null ? 0 : ScreenName.GetHashCode());
	}

	#endregion

	#region Presence text

	/// <summary>
	/// The presence as the JSON status text GetCustomPresence reads.
	/// </summary>
	public string JSONString()
	{
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("status");
		writer.Write((int)Status);
		writer.WritePropertyName("rating");
		writer.Write(Rating);
		writer.WritePropertyName("league");
		writer.Write(League);
		writer.WritePropertyName("subLeague");
		writer.Write(SubLeague);
		writer.WritePropertyName("message");
		writer.Write(m_statusMessage);
		writer.WritePropertyName("screenName");
		writer.Write(ScreenName);
		writer.WritePropertyName("bracket");
		writer.WriteArrayStart();
		foreach (byte bracket in Bracket)
		{
			writer.Write(bracket);
		}
		writer.WriteArrayEnd();
		writer.WritePropertyName("hasParty");
		writer.Write(HasParty);
		writer.WriteObjectEnd();
		return writer.ToString();
	}

	/// <summary>
	/// The presence in a status text written by JSONString, or null when the text is not one
	/// (empty, a plain status, malformed JSON or a missing value).
	/// </summary>
	public static XmppCustomPresence GetCustomPresence(string p_statusText)
	{
		if (string.IsNullOrEmpty(p_statusText))
		{
			return null;
		}
		try
		{
			JsonData data = JsonMapper.ToObject(p_statusText);
			JsonData brackets = data["bracket"];
			byte[] bracket = new byte[brackets.Count];
			for (int i = 0; i < bracket.Length; ++i)
			{
				bracket[i] = (byte)(int)brackets[i];
			}
			return new XmppCustomPresence(
				(PlayerStatus.Status)(int)data["status"],
				(int)data["rating"],
				(int)data["league"],
				(int)data["subLeague"],
				TextOf(data["message"]),
				TextOf(data["screenName"]),
				bracket,
				(bool)data["hasParty"]);
		}
		catch (Exception)
		{
			return null;
		}
	}

	private static string TextOf(JsonData p_value)
	{
		return p_value == null ? null : (string)p_value;
	}

	#endregion
}
