// Stand-in for the game server (ElectroServer 5 with the game's plugins): the data it serves, read from its data
// files at construction (catalog, settings, config items, player records), and the player records: profile, wallet,
// items, what their client has not been sent yet, and the granting of bought or won game items.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Electrotank.Electroserver5.Api;

namespace GameServer
{
	public partial class EsGameServer
	{
		#region Keys
		/// <summary>Profile keys (the user mapper's).</summary>
		private static class ProfileKey
		{
			public const string Rating = "a";
			public const string GamePlayerId = "e";
			public const string Nickname = "f";
			public const string Preferences = "l";
			public const string SubscriptionInfo = "o";
			public const string PreferredRegion = "p";
			/// <summary>The wallet: currency types and, at the same index, their amounts.</summary>
			public const string Currencies = "t";
			public const string Amounts = "u";
		}

		/// <summary>Player item keys (the player item mapper's): "a" to "i" for every type, then per type.</summary>
		private static class ItemKey
		{
			public const string Type = "a";
			public const string Id = "b";
			public const string Acquired = "c";
			public const string Owner = "d";
			public const string GameItem = "e";
			public const string Purchased = "f";
			public const string Owned = "g";
			public const string RentedUntil = "h";
			public const string RecentlyExpired = "i";

			public const string HeroLevel = "j";
			public const string HeroXP = "k";
			public const string HeroTotalXP = "l";
			public const string HeroSkillPoints = "m";
			public const string HeroSkin = "n";
			public const string HeroVanityItems = "q";
			public const string HeroVanityLocations = "v";

			public const string LoadoutName = "j";
			public const string LoadoutUsedSkillPoints = "k";
			public const string LoadoutNumber = "l";
			public const string LoadoutSkills = "m";
			public const string LoadoutPrimary = "n";
			public const string LoadoutSecondary = "o";
			public const string LoadoutMelee = "p";
			public const string LoadoutExplosive = "q";
			public const string LoadoutHero = "r";
		}

		/// <summary>Player item types.</summary>
		private static class ItemType
		{
			public const byte Hero = 1;
			public const byte HeroSkin = 2;
			public const byte Loadout = 3;
			public const byte Weapon = 4;
			public const byte Boost = 5;
			public const byte Lockbox = 6;
			public const byte LevelGate = 7;
			public const byte VanityItem = 8;
		}

		/// <summary>Game item keys (the game item mapper's): "a" to "l" for every type, then per type.</summary>
		private static class GameItemKey
		{
			public const string Type = "a";
			public const string Id = "c";
			/// <summary>Price model id &lt;&lt; 16 | level gate id.</summary>
			public const string PriceAndGate = "e";
			public const string Available = "f";
			/// <summary>Hero, skin, loadout: hero class. Bundle: items. Level up bundle: levels. Vanity: location...</summary>
			public const string N = "n";
			public const string O = "o";
			public const string HeroSkillTree = "u";
			public const string HeroDefaultPrimary = "v";
			public const string HeroDefaultSecondary = "w";
			public const string HeroDefaultMelee = "x";
			public const string HeroDefaultExplosive = "y";
			public const string HeroDefaultSkin = "z";
			/// <summary>Weapon: tier | type &lt;&lt; 8 | category &lt;&lt; 16.</summary>
			public const string WeaponTierTypeCategory = "r";
			/// <summary>Weapon: the heroes, a bit per hero class.</summary>
			public const string WeaponHeroes = "n";
			public const string LockboxDropModels = "p";
			public const string LockboxDropData = "q";
			public const string XPTransferAmount = "n";
		}

		/// <summary>Game item types.</summary>
		private static class GameItemType
		{
			public const byte Boost = 2;
			public const byte CreditBoost = 3;
			public const byte XPBoost = 4;
			public const byte Bundle = 5;
			public const byte CreditPrize = 6;
			public const byte LevelUp = 7;
			public const byte Respec = 8;
			public const byte Hero = 10;
			public const byte HeroSkin = 11;
			public const byte Loadout = 12;
			public const byte Weapon = 18;
			public const byte LevelUpBundle = 19;
			public const byte MaximizeLevel = 20;
			public const byte Subscription = 21;
			public const byte XPTransfer = 22;
			public const byte StaminaBoost = 23;
			public const byte UavMapBoost = 24;
			public const byte AmmoBoost = 25;
			public const byte ArmorBoost = 26;
			public const byte Lockbox = 27;
			public const byte BetterBundle = 28;
			public const byte LevelGate = 29;
			public const byte WeaponShopGate = 30;
			public const byte ItemSet = 31;
			public const byte VanityItem = 32;
			public const byte PurchaseList = 33;
		}

		/// <summary>Purchase period modes (the high byte of a period key, the low byte being the length).</summary>
		private static class Period
		{
			public const int Permanent = 1;
			public const int Hour = 3;
			public const int Day = 4;
			public const int Month = 5;
			public const int Year = 6;
			/// <summary>Not permanent, no length: lockbox prizes that are not permanent.</summary>
			public const int Limited = 7;
			public const short PermanentKey = Permanent << 8;
			/// <summary>The rental a Limited lockbox prize comes with.</summary>
			public const long LimitedMs = 24L * 3600 * 1000;
		}

		/// <summary>Setting types the server reads itself, and the key of the type.</summary>
		private static class SettingKind
		{
			public const string Key = "a";
			public const byte SkillCost = 4;
			public const byte HeroXPCurve = 5;
			public const byte Bonus = 8;
			public const byte ServerMapInfo = 17;
			public const byte PriceModel = 22;
		}

		/// <summary>A player has at most this many loadouts per hero.</summary>
		private const int MAX_LOADOUTS_PER_HERO = 5;
		#endregion

		/// <summary>
		/// A player's record: the profile (the one in m_players), the items, and the items changed or removed since
		/// the player's client was last sent its items (all of them at the first user info of a login).
		/// </summary>
		private class PlayerRecord
		{
			public string Id;
			public EsObject Profile;
			public readonly List<EsObject> Items = new List<EsObject>();
			public readonly List<string> ChangedItems = new List<string>();
			public readonly List<string> RemovedItems = new List<string>();
			public bool SendAllItems;
			/// <summary>When the last daily bonus was given (ms since 1970).</summary>
			public long LastDailyBonus;
		}

		private readonly Dictionary<string, PlayerRecord> m_records = new Dictionary<string, PlayerRecord>();

		/// <summary>The number of the next item made ("item-" + number), unique in the process across servers.</summary>
		private static int m_nextItemId = 1;

		#region Host API
		/// <summary>
		/// Reads the server's data files (GameServer/Data beside the stand-in): catalog.json (GameItems), settings.json
		/// (Settings), config.json (ConfigItems) and players.json (the new player's profile and items, and the other
		/// players the server knows). The host may change them before players log in.
		/// </summary>
		public EsGameServer()
		{
			using (JsonDocument l_catalog = EsObjectFile.Open("catalog.json"))
			{
				GameItems.AddRange(EsObjectFile.ToList(l_catalog.RootElement.GetProperty("items")));
			}
			using (JsonDocument l_settings = EsObjectFile.Open("settings.json"))
			{
				Settings.AddRange(EsObjectFile.ToList(l_settings.RootElement.GetProperty("settings")));
			}
			using (JsonDocument l_config = EsObjectFile.Open("config.json"))
			{
				ConfigItems.AddRange(EsObjectFile.ToList(l_config.RootElement.GetProperty("items")));
			}
			using (JsonDocument l_players = EsObjectFile.Open("players.json"))
			{
				JsonElement l_newPlayer = l_players.RootElement.GetProperty("newPlayer");
				NewPlayerProfile = EsObjectFile.ToEsObject(l_newPlayer.GetProperty("profile"));
				NewPlayerItems = EsObjectFile.ToList(l_newPlayer.GetProperty("items"));
				foreach (JsonElement l_player in l_players.RootElement.GetProperty("players").EnumerateArray())
				{
					PlayerRecord l_record = NewRecord(l_player.GetProperty("id").GetString());
					l_record.Profile.setString(ProfileKey.Nickname, l_player.GetProperty("nickname").GetString());
					l_record.Profile.setInteger(ProfileKey.Rating, l_player.GetProperty("rating").GetInt32());
				}
			}
		}

		/// <summary>The profile a player gets at the first login (the server sets its game player id and nickname).</summary>
		public EsObject NewPlayerProfile { get; private set; }

		/// <summary>The items a player gets at the first login.</summary>
		public List<EsObject> NewPlayerItems { get; private set; }

		/// <summary>The live profile of a player (platform id), null when the server has no such player.</summary>
		public EsObject PlayerProfile(string p_playerId)
		{
			PlayerRecord l_record;
			return m_records.TryGetValue(p_playerId, out l_record) ? l_record.Profile : null;
		}

		/// <summary>The live items of a player (platform id), null when the server has no such player.</summary>
		public List<EsObject> PlayerItems(string p_playerId)
		{
			PlayerRecord l_record;
			return m_records.TryGetValue(p_playerId, out l_record) ? l_record.Items : null;
		}

		/// <summary>
		/// A player the server knows before its login (platform id): its record made now from the new player's profile and
		/// items, so that its login is a returning player's (no profile reset). Returns its live profile.
		/// </summary>
		public EsObject AddPlayer(string p_playerId)
		{
			return NewRecord(p_playerId).Profile;
		}

		/// <summary>Makes the player's daily bonus due at the next login, as when a day has passed since the last.</summary>
		public void MakeDailyBonusDue(string p_playerId)
		{
			m_records[p_playerId].LastDailyBonus = 0;
		}
		#endregion

		#region Records
		/// <summary>
		/// A player record made from the new player's profile and items: the game player id "g-" + platform id, the
		/// platform id as nickname, the items owned by the player and acquired now.
		/// </summary>
		private PlayerRecord NewRecord(string p_playerId)
		{
			PlayerRecord l_record = new PlayerRecord { Id = p_playerId, Profile = NewPlayerProfile.Copy(), LastDailyBonus = ServerTime };
			l_record.Profile.setString(ProfileKey.GamePlayerId, "g-" + p_playerId);
			l_record.Profile.setString(ProfileKey.Nickname, p_playerId);
			foreach (EsObject l_item in NewPlayerItems)
			{
				EsObject l_copy = l_item.Copy();
				l_copy.setString(ItemKey.Owner, p_playerId);
				l_copy.setLong(ItemKey.Acquired, ServerTime);
				l_record.Items.Add(l_copy);
			}
			m_records[p_playerId] = l_record;
			m_players[p_playerId] = l_record.Profile;
			return l_record;
		}

		private EsObject FindItem(PlayerRecord p_record, string p_itemId, byte p_type)
		{
			return p_record.Items.Find(l_item => l_item.getString(ItemKey.Id) == p_itemId && l_item.getByte(ItemKey.Type) == p_type);
		}

		/// <summary>The player's first item of that game item, null when none.</summary>
		private EsObject FindItemOf(PlayerRecord p_record, string p_gameItemId)
		{
			return p_record.Items.Find(l_item => l_item.getString(ItemKey.GameItem) == p_gameItemId);
		}

		private EsObject FindGameItem(string p_gameItemId)
		{
			return GameItems.Find(l_item => l_item.getString(GameItemKey.Id) == p_gameItemId);
		}

		/// <summary>Owned: bought, or not a rental, or rented until later than now.</summary>
		private static bool IsUsable(EsObject p_item)
		{
			long l_until = p_item.getLong(ItemKey.RentedUntil, 0L);
			return p_item.getBoolean(ItemKey.Purchased, false) || l_until <= 0 || l_until > ServerTime;
		}

		/// <summary>Owned for good: bought, or neither a rental nor a hero that is not owned.</summary>
		private static bool IsOwnedForGood(EsObject p_item)
		{
			return p_item.getBoolean(ItemKey.Purchased, false) || (p_item.getLong(ItemKey.RentedUntil, 0L) <= 0 && p_item.getBoolean(ItemKey.Owned, false));
		}

		private static void MarkChanged(PlayerRecord p_record, EsObject p_item)
		{
			string l_id = p_item.getString(ItemKey.Id);
			if (!p_record.ChangedItems.Contains(l_id))
			{
				p_record.ChangedItems.Add(l_id);
			}
		}

		private static void RemoveItem(PlayerRecord p_record, EsObject p_item)
		{
			string l_id = p_item.getString(ItemKey.Id);
			p_record.Items.Remove(p_item);
			p_record.ChangedItems.Remove(l_id);
			p_record.RemovedItems.Add(l_id);
		}

		/// <summary>
		/// Rentals whose time has passed are marked recently expired (at their expiry), once, as the client's rental
		/// check reads them.
		/// </summary>
		private static void ExpireRentals(PlayerRecord p_record)
		{
			foreach (EsObject l_item in p_record.Items)
			{
				long l_until = l_item.getLong(ItemKey.RentedUntil, 0L);
				if (l_until > 0 && l_until <= ServerTime && !l_item.getBoolean(ItemKey.Purchased, false) && l_item.getLong(ItemKey.RecentlyExpired, 0L) == 0)
				{
					l_item.setLong(ItemKey.RecentlyExpired, l_until);
					MarkChanged(p_record, l_item);
				}
			}
		}
		#endregion

		#region Wallet
		private static long Balance(PlayerRecord p_record, byte p_currency)
		{
			int l_index = Array.IndexOf(p_record.Profile.getByteArray(ProfileKey.Currencies, new byte[0]), p_currency);
			return l_index < 0 ? 0 : p_record.Profile.getLongArray(ProfileKey.Amounts)[l_index];
		}

		private static void SetBalance(PlayerRecord p_record, byte p_currency, long p_amount)
		{
			List<byte> l_currencies = new List<byte>(p_record.Profile.getByteArray(ProfileKey.Currencies, new byte[0]));
			List<long> l_amounts = new List<long>(p_record.Profile.getLongArray(ProfileKey.Amounts, new long[0]));
			int l_index = l_currencies.IndexOf(p_currency);
			if (l_index < 0)
			{
				l_currencies.Add(p_currency);
				l_amounts.Add(p_amount);
			}
			else
			{
				l_amounts[l_index] = p_amount;
			}
			p_record.Profile.setByteArray(ProfileKey.Currencies, l_currencies.ToArray());
			p_record.Profile.setLongArray(ProfileKey.Amounts, l_amounts.ToArray());
		}

		/// <summary>Takes the price from the player's wallet; refused (nothing taken) for no price or too little money.</summary>
		private static bool Charge(PlayerRecord p_record, byte p_currency, long p_price)
		{
			if (p_price < 0 || Balance(p_record, p_currency) < p_price)
			{
				return false;
			}
			SetBalance(p_record, p_currency, Balance(p_record, p_currency) - p_price);
			return true;
		}
		#endregion

		#region Prices
		/// <summary>
		/// The price of a game item in a currency for a purchase period (its key: mode << 8 | length), at a position
		/// (the amount owned, or the hero level - 1; past the last price the last one): from the item's price model
		/// in the PriceModelV2 setting, packed as the client's settings mapper reads it. -1 when there is none.
		/// </summary>
		private int PriceOf(EsObject p_gameItem, short p_periodKey, byte p_currency, int p_position)
		{
			int l_modelId = (int)((uint)p_gameItem.getInteger(GameItemKey.PriceAndGate, 0) >> 16);
			EsObject l_setting = Settings.Find(l_each => l_each.getByte(SettingKind.Key) == SettingKind.PriceModel);
			if (l_setting == null)
			{
				return -1;
			}

			int[] l_models = l_setting.getIntegerArray("b");
			int[] l_options = l_setting.getIntegerArray("c");
			short[] l_currencies = l_setting.getShortArray("d", null);
			int[] l_prices = l_setting.getIntegerArray("e");
			int l_option = 0;
			int l_currency = 0;
			int l_price = 0;
			foreach (int l_model in l_models)
			{
				int l_optionCount = (l_model >> 8) & 0xFF;
				for (int i = l_option; i < l_option + l_optionCount; i++)
				{
					int l_mode = (byte)(l_options[i] >> 16);
					int l_length = (l_options[i] & 0xFFFF) >> 8;
					int l_currencyCount = l_options[i] & 0xFF;
					bool l_samePeriod = l_mode == (byte)(p_periodKey >> 8) && (l_mode == Period.Permanent || l_length == (p_periodKey & 0xFF));
					for (int j = l_currency; j < l_currency + l_currencyCount; j++)
					{
						int l_priceCount = l_currencies[j] & 0xFF;
						if ((l_model >> 16) == l_modelId && l_samePeriod && (byte)(l_currencies[j] >> 8) == p_currency && l_priceCount > 0)
						{
							return l_prices[l_price + Math.Min(Math.Max(p_position, 0), l_priceCount - 1)];
						}
						l_price += l_priceCount;
					}
					l_currency += l_currencyCount;
				}
				l_option += l_optionCount;
			}
			return -1;
		}
		#endregion

		#region Granting
		/// <summary>
		/// Whether the player may get the game item: an item of a kind kept once (hero, skin, weapon, vanity item,
		/// level gate) not owned for good yet, a skin or loadout of a hero the player has (at most 5 loadouts a hero),
		/// lockboxes, boosts, credit prizes, and bundles with at least one such item.
		/// </summary>
		private bool CanGrant(PlayerRecord p_record, EsObject p_gameItem)
		{
			switch (p_gameItem.getByte(GameItemKey.Type))
			{
				case GameItemType.Hero:
				case GameItemType.Weapon:
				case GameItemType.VanityItem:
				case GameItemType.LevelGate:
				case GameItemType.WeaponShopGate:
					return !OwnsForGood(p_record, p_gameItem);
				case GameItemType.HeroSkin:
					return !OwnsForGood(p_record, p_gameItem) && HeroOf(p_record, p_gameItem.getInteger(GameItemKey.N)) != null;
				case GameItemType.Loadout:
					EsObject l_hero = HeroOf(p_record, p_gameItem.getInteger(GameItemKey.N));
					return l_hero != null && LoadoutsOf(p_record, l_hero).Count < MAX_LOADOUTS_PER_HERO;
				case GameItemType.Boost:
				case GameItemType.CreditBoost:
				case GameItemType.XPBoost:
				case GameItemType.StaminaBoost:
				case GameItemType.UavMapBoost:
				case GameItemType.AmmoBoost:
				case GameItemType.ArmorBoost:
				case GameItemType.Lockbox:
				case GameItemType.CreditPrize:
					return true;
				case GameItemType.Bundle:
				case GameItemType.ItemSet:
				case GameItemType.PurchaseList:
				case GameItemType.BetterBundle:
					foreach (string l_id in BundleItems(p_gameItem))
					{
						EsObject l_content = FindGameItem(l_id);
						if (l_content != null && CanGrant(p_record, l_content))
						{
							return true;
						}
					}
					return false;
				default:
					return false;
			}
		}

		/// <summary>
		/// Gives the player the game item for the period: a new player item, or for kinds kept once the rented one
		/// renewed. A hero comes with its default skin and weapons (those not owned) and a first loadout of them; a
		/// bundle gives its items (those the player may get); a credit prize adds its currency to the wallet. Returns
		/// the player item made or renewed (null for bundles and prizes). A loadout is always permanent.
		/// </summary>
		private EsObject Grant(PlayerRecord p_record, EsObject p_gameItem, short p_periodKey)
		{
			string l_gameItemId = p_gameItem.getString(GameItemKey.Id);
			byte l_type = p_gameItem.getByte(GameItemKey.Type);
			switch (l_type)
			{
				case GameItemType.Bundle:
				case GameItemType.ItemSet:
				case GameItemType.PurchaseList:
				case GameItemType.BetterBundle:
					foreach (string l_id in BundleItems(p_gameItem))
					{
						EsObject l_content = FindGameItem(l_id);
						if (l_content != null && CanGrant(p_record, l_content))
						{
							Grant(p_record, l_content, p_periodKey);
						}
					}
					return null;
				case GameItemType.CreditPrize:
					byte l_currency = p_gameItem.getByte(GameItemKey.N);
					SetBalance(p_record, l_currency, Balance(p_record, l_currency) + p_gameItem.getInteger(GameItemKey.O));
					return null;
				case GameItemType.Loadout:
					EsObject l_hero = HeroOf(p_record, p_gameItem.getInteger(GameItemKey.N));
					return NewLoadout(p_record, l_hero, FindGameItem(l_hero.getString(ItemKey.GameItem)), l_gameItemId);
			}

			EsObject l_item = null;
			if (l_type == GameItemType.Hero || l_type == GameItemType.HeroSkin || l_type == GameItemType.Weapon || l_type == GameItemType.VanityItem || l_type == GameItemType.LevelGate || l_type == GameItemType.WeaponShopGate)
			{
				l_item = FindItemOf(p_record, l_gameItemId);
			}
			if (l_item == null)
			{
				l_item = NewItem(p_record, PlayerItemTypeOf(l_type), l_gameItemId);
			}
			SetPeriod(l_item, p_periodKey);

			if (l_type == GameItemType.Hero && !l_item.variableExists(ItemKey.HeroLevel))
			{
				l_item.setInteger(ItemKey.HeroLevel, 1);
				l_item.setInteger(ItemKey.HeroXP, 0);
				l_item.setInteger(ItemKey.HeroTotalXP, 0);
				l_item.setInteger(ItemKey.HeroSkillPoints, 1);
				l_item.setString(ItemKey.HeroSkin, OwnedItemId(p_record, p_gameItem.getString(GameItemKey.HeroDefaultSkin)));
				NewLoadout(p_record, l_item, p_gameItem);
			}
			MarkChanged(p_record, l_item);
			return l_item;
		}

		private EsObject NewItem(PlayerRecord p_record, byte p_type, string p_gameItemId)
		{
			EsObject l_item = new EsObject();
			l_item.setByte(ItemKey.Type, p_type);
			l_item.setString(ItemKey.Id, "item-" + m_nextItemId++);
			l_item.setLong(ItemKey.Acquired, ServerTime);
			l_item.setString(ItemKey.Owner, p_record.Id);
			l_item.setString(ItemKey.GameItem, p_gameItemId);
			p_record.Items.Add(l_item);
			MarkChanged(p_record, l_item);
			return l_item;
		}

		/// <summary>
		/// Permanent: bought and owned. Hours, days, months, years: rented that long from now (or from the end of a
		/// rental still running). Matches (not counted here) and other periods: not bought, no time limit; a Limited
		/// period (lockbox prizes that are not permanent): rented for a day.
		/// </summary>
		private static void SetPeriod(EsObject p_item, short p_periodKey)
		{
			int l_mode = p_periodKey >> 8;
			int l_length = p_periodKey & 0xFF;
			if (l_mode == Period.Permanent)
			{
				p_item.setBoolean(ItemKey.Purchased, true);
				p_item.setBoolean(ItemKey.Owned, true);
				p_item.setLong(ItemKey.RentedUntil, 0L);
				return;
			}

			long l_from = Math.Max(p_item.getLong(ItemKey.RentedUntil, 0L), ServerTime);
			long l_duration = 0;
			switch (l_mode)
			{
				case Period.Hour: l_duration = l_length * 3600000L; break;
				case Period.Day: l_duration = l_length * 86400000L; break;
				case Period.Month: l_duration = l_length * 30L * 86400000L; break;
				case Period.Year: l_duration = l_length * 365L * 86400000L; break;
				case Period.Limited: l_duration = Period.LimitedMs; break;
			}
			p_item.setBoolean(ItemKey.Purchased, false);
			p_item.setBoolean(ItemKey.Owned, l_duration == 0);
			p_item.setLong(ItemKey.RentedUntil, l_duration == 0 ? 0L : l_from + l_duration);
			p_item.setLong(ItemKey.RecentlyExpired, 0L);
		}

		/// <summary>
		/// A new loadout of the hero (player hero item) with the hero's default weapons, given to the player as
		/// needed, numbered after the hero's other loadouts.
		/// </summary>
		private EsObject NewLoadout(PlayerRecord p_record, EsObject p_playerHero, EsObject p_hero, string p_loadoutGameItemId = null)
		{
			if (p_loadoutGameItemId == null)
			{
				EsObject l_loadoutItem = GameItems.Find(l_each => l_each.getByte(GameItemKey.Type) == GameItemType.Loadout && l_each.getInteger(GameItemKey.N) == p_hero.getInteger(GameItemKey.N));
				p_loadoutGameItemId = l_loadoutItem == null ? p_hero.getString(GameItemKey.Id) : l_loadoutItem.getString(GameItemKey.Id);
			}
			int l_number = LoadoutsOf(p_record, p_playerHero).Count + 1;
			EsObject l_loadout = NewItem(p_record, ItemType.Loadout, p_loadoutGameItemId);
			l_loadout.setBoolean(ItemKey.Purchased, true);
			l_loadout.setBoolean(ItemKey.Owned, true);
			l_loadout.setString(ItemKey.LoadoutName, "Loadout " + l_number);
			l_loadout.setInteger(ItemKey.LoadoutUsedSkillPoints, 0);
			l_loadout.setInteger(ItemKey.LoadoutNumber, l_number);
			l_loadout.setIntegerArray(ItemKey.LoadoutSkills, new int[0]);
			l_loadout.setString(ItemKey.LoadoutPrimary, OwnedItemId(p_record, p_hero.getString(GameItemKey.HeroDefaultPrimary)));
			l_loadout.setString(ItemKey.LoadoutSecondary, OwnedItemId(p_record, p_hero.getString(GameItemKey.HeroDefaultSecondary)));
			l_loadout.setString(ItemKey.LoadoutMelee, OwnedItemId(p_record, p_hero.getString(GameItemKey.HeroDefaultMelee)));
			l_loadout.setString(ItemKey.LoadoutExplosive, OwnedItemId(p_record, p_hero.getString(GameItemKey.HeroDefaultExplosive)));
			l_loadout.setString(ItemKey.LoadoutHero, p_playerHero.getString(ItemKey.Id));
			return l_loadout;
		}

		/// <summary>The id of the player's item of that game item, given to the player for good when missing.</summary>
		private string OwnedItemId(PlayerRecord p_record, string p_gameItemId)
		{
			EsObject l_item = FindItemOf(p_record, p_gameItemId);
			if (l_item == null)
			{
				l_item = Grant(p_record, FindGameItem(p_gameItemId), Period.PermanentKey);
			}
			return l_item.getString(ItemKey.Id);
		}

		private bool OwnsForGood(PlayerRecord p_record, EsObject p_gameItem)
		{
			EsObject l_item = FindItemOf(p_record, p_gameItem.getString(GameItemKey.Id));
			return l_item != null && IsOwnedForGood(l_item);
		}

		/// <summary>The player's usable hero item of that hero class, null when none.</summary>
		private EsObject HeroOf(PlayerRecord p_record, int p_heroClass)
		{
			return p_record.Items.Find(l_item =>
			{
				if (l_item.getByte(ItemKey.Type) != ItemType.Hero || !IsUsable(l_item))
				{
					return false;
				}
				EsObject l_hero = FindGameItem(l_item.getString(ItemKey.GameItem));
				return l_hero != null && l_hero.getInteger(GameItemKey.N) == p_heroClass;
			});
		}

		private static List<EsObject> LoadoutsOf(PlayerRecord p_record, EsObject p_playerHero)
		{
			return p_record.Items.FindAll(l_item => l_item.getByte(ItemKey.Type) == ItemType.Loadout && l_item.getString(ItemKey.LoadoutHero) == p_playerHero.getString(ItemKey.Id));
		}

		/// <summary>The game item ids a bundle holds (a better bundle's as often as its quantities say).</summary>
		private static List<string> BundleItems(EsObject p_bundle)
		{
			if (p_bundle.getByte(GameItemKey.Type) != GameItemType.BetterBundle)
			{
				return new List<string>(p_bundle.getStringArray(GameItemKey.N));
			}
			List<string> l_ids = new List<string>();
			foreach (EsObject l_entry in p_bundle.getEsObjectArray(GameItemKey.N))
			{
				for (int i = 0; i < l_entry.getInteger("b"); i++)
				{
					l_ids.Add(l_entry.getString("a"));
				}
			}
			return l_ids;
		}

		private static byte PlayerItemTypeOf(byte p_gameItemType)
		{
			switch (p_gameItemType)
			{
				case GameItemType.Hero: return ItemType.Hero;
				case GameItemType.HeroSkin: return ItemType.HeroSkin;
				case GameItemType.Loadout: return ItemType.Loadout;
				case GameItemType.Weapon: return ItemType.Weapon;
				case GameItemType.Lockbox: return ItemType.Lockbox;
				case GameItemType.LevelGate:
				case GameItemType.WeaponShopGate: return ItemType.LevelGate;
				case GameItemType.VanityItem: return ItemType.VanityItem;
				default: return ItemType.Boost;
			}
		}
		#endregion
	}
}
