// Stand-in for the game server (ElectroServer 5 with the game's plugins): what a match takes from and gives to the
// player records: the loadout a player spawns with (from its items and the catalog) and the rewards of a match
// (credits, lockbox points, the hero's experience and levels, the rating).
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;

namespace GameServer
{
	public partial class EsGameServer
	{
		#region Keys
		/// <summary>The loadout as the client's GameLoadout reads it.</summary>
		private const string LOADOUT_SKILLS = "d";
		private const string LOADOUT_PRIMARY = "e";
		private const string LOADOUT_SECONDARY = "f";
		private const string LOADOUT_MELEE = "g";
		private const string LOADOUT_EXPLOSIVES = "h";
		private const string LOADOUT_HERO = "j";
		private const string LOADOUT_HERO_SKIN = "k";
		private const string LOADOUT_NUMBER = "l";
		private const string LOADOUT_HERO_LEVEL = "m";
		private const string LOADOUT_VANITY = "q";

		/// <summary>Game item keys a spawn reads: model, hero health and armor by level, weapon data and skin.</summary>
		private const string ITEM_MODEL = "b";
		private const string HERO_HEALTH = "s";
		private const string HERO_ARMOR = "t";
		private const string WEAPON_DATA = "o";
		private const int WEAPON_DATA_LEVEL = 5;
		private const string WEAPON_SKIN_NAME = "t";

		/// <summary>Rating won or lost in a match.</summary>
		private const int RATING_CHANGE = 10;

		/// <summary>The currency of the lockbox points a match gives (lockbox currency 1, the advanced lockbox's).</summary>
		private const byte LOCKBOX_POINTS = 2;
		#endregion

		/// <summary>What a spawn takes from a player's loadout item.</summary>
		private class LoadoutItems
		{
			public EsObject Loadout;
			public string HeroItemId;
			public int Health;
			public int Armor;
			public string WeaponModel;
			public string WeaponSkin;
			public float WeaponLevel;
		}

		/// <summary>
		/// The player's loadout item with that id, its hero, skin and weapons resolved to their game items: the
		/// loadout in GameLoadout's shape, the hero's health and armor at its level, the primary weapon drawn.
		/// Null when the player has no such loadout, or one of its items is missing.
		/// </summary>
		private LoadoutItems FindLoadout(Session p_session, string p_loadoutId)
		{
			PlayerRecord l_record;
			if (!m_records.TryGetValue(p_session.UserName, out l_record))
			{
				return null;
			}
			EsObject l_loadout = FindItem(l_record, p_loadoutId, ItemType.Loadout);
			EsObject l_playerHero = l_loadout == null ? null : FindItem(l_record, l_loadout.getString(ItemKey.LoadoutHero, string.Empty), ItemType.Hero);
			EsObject l_hero = l_playerHero == null ? null : FindGameItem(l_playerHero.getString(ItemKey.GameItem));
			if (l_hero == null)
			{
				return null;
			}
			EsObject l_playerSkin = FindItem(l_record, l_playerHero.getString(ItemKey.HeroSkin, string.Empty), ItemType.HeroSkin);
			string l_skin = l_playerSkin == null ? l_hero.getString(GameItemKey.HeroDefaultSkin) : l_playerSkin.getString(ItemKey.GameItem);
			string[] l_weapons = new string[4];
			string[] l_slots = { ItemKey.LoadoutPrimary, ItemKey.LoadoutSecondary, ItemKey.LoadoutMelee, ItemKey.LoadoutExplosive };
			for (int i = 0; i < l_slots.Length; i++)
			{
				EsObject l_weapon = FindItem(l_record, l_loadout.getString(l_slots[i], string.Empty), ItemType.Weapon);
				if (l_weapon == null || FindGameItem(l_weapon.getString(ItemKey.GameItem)) == null)
				{
					return null;
				}
				l_weapons[i] = l_weapon.getString(ItemKey.GameItem);
			}

			int l_level = l_playerHero.getInteger(ItemKey.HeroLevel, 1);
			EsObject l_spawnLoadout = new EsObject();
			l_spawnLoadout.setIntegerArray(LOADOUT_SKILLS, l_loadout.getIntegerArray(ItemKey.LoadoutSkills, new int[0]));
			l_spawnLoadout.setString(LOADOUT_PRIMARY, l_weapons[0]);
			l_spawnLoadout.setString(LOADOUT_SECONDARY, l_weapons[1]);
			l_spawnLoadout.setString(LOADOUT_MELEE, l_weapons[2]);
			l_spawnLoadout.setStringArray(LOADOUT_EXPLOSIVES, new string[] { l_weapons[3] });
			l_spawnLoadout.setString(LOADOUT_HERO, l_hero.getString(GameItemKey.Id));
			l_spawnLoadout.setString(LOADOUT_HERO_SKIN, l_skin);
			l_spawnLoadout.setInteger(LOADOUT_NUMBER, l_loadout.getInteger(ItemKey.LoadoutNumber, 1));
			l_spawnLoadout.setInteger(LOADOUT_HERO_LEVEL, l_level);
			l_spawnLoadout.setStringArray(LOADOUT_VANITY, new string[0]);

			EsObject l_primary = FindGameItem(l_weapons[0]);
			byte[] l_weaponData = l_primary.getByteArray(WEAPON_DATA, new byte[WEAPON_DATA_LEVEL + 1]);
			return new LoadoutItems
			{
				Loadout = l_spawnLoadout,
				HeroItemId = l_playerHero.getString(ItemKey.Id),
				Health = AtLevel(l_hero.getIntegerArray(HERO_HEALTH, new int[] { 100 }), l_level),
				Armor = AtLevel(l_hero.getIntegerArray(HERO_ARMOR, new int[] { 0 }), l_level),
				WeaponModel = l_primary.getString(ITEM_MODEL),
				WeaponSkin = l_primary.getString(WEAPON_SKIN_NAME, "default"),
				WeaponLevel = l_weaponData[WEAPON_DATA_LEVEL] / 255f
			};
		}

		private static int AtLevel(int[] p_values, int p_level)
		{
			return p_values.Length == 0 ? 0 : p_values[System.Math.Min(System.Math.Max(p_level, 1), p_values.Length) - 1];
		}

		/// <summary>
		/// A match's rewards on the player's record: the credits into its wallet, its score in lockbox points, the
		/// experience to the hero it last spawned with (AddXP: levelling it up by the hero XP curve),
		/// the rating up for a win and down for a loss. The items changed go to the client at its next item sync.
		/// Returns the new rating.
		/// </summary>
		private int RewardMatch(Session p_session, int p_credits, int p_experience, bool p_won)
		{
			PlayerRecord l_record = m_records[p_session.UserName];
			SetBalance(l_record, CREDITS, Balance(l_record, CREDITS) + p_credits);
			SetBalance(l_record, LOCKBOX_POINTS, Balance(l_record, LOCKBOX_POINTS) + p_session.Score);
			int l_rating = System.Math.Max(0, l_record.Profile.getInteger(ProfileKey.Rating, 0) + (p_won ? RATING_CHANGE : -RATING_CHANGE));
			l_record.Profile.setInteger(ProfileKey.Rating, l_rating);

			EsObject l_hero = p_session.HeroItemId == null ? null : FindItem(l_record, p_session.HeroItemId, ItemType.Hero);
			if (l_hero == null)
			{
				return l_rating;
			}
			AddXP(l_hero, p_experience);
			MarkChanged(l_record, l_hero);
			return l_rating;
		}
	}
}
