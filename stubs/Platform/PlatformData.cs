// Stand-in for the platform web service ("rapi"): its records (players, friendships, social network friends) and
// the reading of its seed data file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Platform
{
	/// <summary>
	/// A player account: gukey, the access token its sessions carry, and screen name.
	/// </summary>
	internal class PlatformPlayer
	{
		public string Gukey;
		public string AccessToken;
		public string ScreenName;
	}

	/// <summary>
	/// A friendship between two players. An offer is Accepted by its sender (From) and Proposed to its receiver
	/// (To), whose answer turns the To status into Accepted or Declined.
	/// </summary>
	internal class PlatformFriendship
	{
		public const string Proposed = "Proposed";
		public const string Accepted = "Accepted";
		public const string Declined = "Declined";
		public const string Pending = "Pending";

		public string Gukey;
		public string From;
		public string FromStatus;
		public string To;
		public string ToStatus;
		/// <summary>Milliseconds since 1970-01-01 UTC.</summary>
		public long Created;

		/// <summary>
		/// Offered and not answered yet.
		/// </summary>
		public bool IsOpen
		{
			get { return FromStatus == Accepted && (ToStatus == Proposed || ToStatus == Pending); }
		}

		public bool IsAccepted
		{
			get { return FromStatus == Accepted && ToStatus == Accepted; }
		}

		public bool Involves(string p_gukey)
		{
			return From == p_gukey || To == p_gukey;
		}
	}

	/// <summary>
	/// A friend of a player on a social network, possibly linked to a platform player.
	/// </summary>
	internal class PlatformSocialFriend
	{
		public string Player;
		public string Network;
		public string Id;
		public string Name;
		public bool Installed;
		/// <summary>The linked player's gukey, null for none.</summary>
		public string Linked;
	}

	/// <summary>
	/// The records read from the seed data file.
	/// </summary>
	internal class PlatformData
	{
		public List<PlatformPlayer> Players = new List<PlatformPlayer>();
		public List<PlatformFriendship> Friendships = new List<PlatformFriendship>();
		public List<PlatformSocialFriend> SocialFriends = new List<PlatformSocialFriend>();

		/// <summary>
		/// Reads "player", "friendship" and "social" lines (fields separated by blanks, '#' starts a comment line).
		/// </summary>
		public static PlatformData Load(string p_file)
		{
			PlatformData data = new PlatformData();
			foreach (string line in File.ReadAllLines(p_file))
			{
				string[] fields = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (fields.Length == 0 || fields[0].StartsWith("#"))
				{
					continue;
				}

				switch (fields[0])
				{
				case "player":
					data.Players.Add(new PlatformPlayer { Gukey = fields[1], AccessToken = fields[2], ScreenName = fields[3] });
					break;
				case "friendship":
					data.Friendships.Add(new PlatformFriendship
					{
						Gukey = fields[1],
						From = fields[2],
						FromStatus = fields[3],
						To = fields[4],
						ToStatus = fields[5],
						Created = long.Parse(fields[6], CultureInfo.InvariantCulture)
					});
					break;
				case "social":
					data.SocialFriends.Add(new PlatformSocialFriend
					{
						Player = fields[1],
						Network = fields[2],
						Id = fields[3],
						Name = fields[4],
						Installed = bool.Parse(fields[5]),
						Linked = fields[6] == "-" ? null : fields[6]
					});
					break;
				default:
					throw new InvalidDataException(p_file + ": unknown record '" + fields[0] + "'.");
				}
			}
			return data;
		}
	}
}
