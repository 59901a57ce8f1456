// Stand-in for the game server (ElectroServer 5 with the game's plugins): the player update plugin ("U"), which
// answers the platform actions the client's PlatformManager sends (syncs, user info, purchases, loadouts, skills, skins,
// vanity items, lockboxes, XP transfers, nickname, region, persistent prefs, rankings), each from the request and the
// player's record.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Electrotank.Electroserver5.Api;

namespace GameServer
{
	public partial class EsGameServer
	{
		#region Keys
		/// <summary>The platform actions, the numbers PlatformManager.Action sends under "a".</summary>
		private static class PlatformAction
		{
			public const byte ChangeNickname = 0;
			public const byte UpdateLoadout = 1;
			public const byte ItemPurchase = 2;
			public const byte SelectSkill = 3;
			public const byte UpdateWalletInfo = 6;
			public const byte RumPlayerGukeySearch = 8;
			public const byte ChangePlayerPrefs = 11;
			public const byte UpdateUserInfo = 12;
			public const byte ConsumeItem = 13;
			public const byte ChangeRegion = 14;
			public const byte OpenPaywallTelemetry = 15;
			public const byte ConsumableTransfer = 16;
			public const byte SessionStart = 17;
			public const byte GetNearbyRankings = 19;
			public const byte GetTopRankings = 20;
			public const byte EquipSkin = 21;
			public const byte OpenLockbox = 22;
			public const byte EarlyLockboxPurchase = 23;
			public const byte PlayerItemSync = 24;
			public const byte EquipVanityItem = 25;
			public const byte ConfigItemSync = 26;
			public const byte GameItemSync = 27;
			public const byte SettingsSync = 28;
		}

		/// <summary>Request keys (EsObjectRequestBuilder's and PlatformManager's); their meaning depends on the action.</summary>
		private static class RequestKey
		{
			public const string Nickname = "n";
			public const string Currency = "c";
			public const string GameItem = "i";
			public const string Period = "p";
			public const string PlayerItem = "l";
			public const string Consumable = "ci";
			public const string LoadoutName = "n";
			public const string Skill = "s";
			public const string PlayerPrefs = "pp";
			public const string Region = "b";
			public const string TransferFrom = "f";
			public const string TransferTo = "t";
			public const string TransferItem = "g";
			public const string TransferQuantities = "q";
			public const string RankingsPlayer = "r";
			public const string RankingsOffset = "ro";
			public const string PlayerHero = "ph";
			public const string PlayerHeroSkin = "phs";
			public const string PlayerVanityItem = "pv";
			public const string VanityUnequip = "vu";
			public const string PlayerLockbox = "lb";
			public const string LockboxCurrency = "lc";
			public const string SyncAll = "sa";
		}

		/// <summary>Loadout update keys of the four slots, with the weapon type each slot takes.</summary>
		private static readonly string[] m_loadoutSlots = { "1", "2", "3", "4" };
		private static readonly int[] m_loadoutSlotTypes = { 0, 1, 3, 2 };
		private static readonly string[] m_loadoutSlotKeys = { ItemKey.LoadoutPrimary, ItemKey.LoadoutSecondary, ItemKey.LoadoutExplosive, ItemKey.LoadoutMelee };

		/// <summary>Reply keys (PlatformManager's and EsObjectResponseBuilder's).</summary>
		private static class ReplyKey
		{
			public const string Success = "s";
			public const string GameItem = "i";
			public const string Region = "b";
			public const string Credits = "qc";
			public const string Platinum = "qp";
			public const string RumPlayerGukey = "rg";
			public const string PlayerPrefs = "pp";
			public const string RankingEntries = "re";
			public const string Rank = "rk";
			public const string PlayerName = "rn";
			public const string Rating = "rt";
			public const string OpenedItem = "oi";
			public const string OpenedItemPeriod = "op";
			public const string DeletedItems = "c";
		}

		/// <summary>Currencies the wallet reply names.</summary>
		private const byte CREDITS = 0;
		private const byte PLATINUM = 1;

		/// <summary>Ranking entries a rankings reply holds.</summary>
		private const int RANKING_PAGE = 10;

		/// <summary>A nickname: 3 to 12 letters, digits, '-', '_' or '.', starting with a letter (Latin or Cyrillic).</summary>
		private static readonly Regex m_nicknameRule = new Regex("^([A-Za-z][A-Za-z0-9-_\\.]{2,11}|[а-яА-ЯёЁ][а-яА-ЯёЁ0-9-_\\.]{2,11})$");
		private static readonly Regex m_repeatedCharacters = new Regex("(.)\\1\\1\\1");
		#endregion

		/// <summary>Lockbox prizes are drawn with it (seeded: the same draws every run).</summary>
		private readonly Random m_random = new Random(1);

		/// <summary>
		/// Every platform action of a player whose record is loaded (by the login plugin) is answered with its number
		/// under "a" and the success under "s", plus what its reply carries. Changed items reach the client with the
		/// next user info (or item sync) it asks for.
		/// </summary>
		private void PlatformRequest(Session p_session, EsObject p_data)
		{
			PlayerRecord l_record;
			if (!m_records.TryGetValue(p_session.UserName, out l_record))
			{
				return;
			}
			byte l_action = p_data.getByte(ACTION);
			EsObject l_reply = new EsObject();
			l_reply.setByte(ACTION, l_action);
			bool l_success = true;
			switch (l_action)
			{
				case PlatformAction.GameItemSync:
					l_reply.setEsObjectArray(PAYLOAD, GameItems.ToArray());
					break;
				case PlatformAction.SettingsSync:
					l_reply.setEsObjectArray(PAYLOAD, Settings.ToArray());
					break;
				case PlatformAction.ConfigItemSync:
					l_reply.setEsObjectArray(PAYLOAD, ConfigItems.ToArray());
					break;
				case PlatformAction.UpdateUserInfo:
					SendUserInfo(p_session, l_record);
					return;
				case PlatformAction.PlayerItemSync:
					FillItemSync(l_record, l_reply, p_data.getBoolean(RequestKey.SyncAll, false));
					break;
				case PlatformAction.UpdateWalletInfo:
					l_reply.setInteger(ReplyKey.Credits, (int)Balance(l_record, CREDITS));
					l_reply.setInteger(ReplyKey.Platinum, (int)Balance(l_record, PLATINUM));
					break;
				case PlatformAction.ItemPurchase:
					l_success = Purchase(l_record, p_data);
					l_reply.setString(ReplyKey.GameItem, p_data.getString(RequestKey.GameItem, string.Empty));
					break;
				case PlatformAction.ConsumeItem:
					l_success = Consume(l_record, p_data);
					l_reply.setString(ReplyKey.GameItem, p_data.getString(RequestKey.Consumable, string.Empty));
					break;
				case PlatformAction.ConsumableTransfer:
					l_success = TransferXP(l_record, p_data);
					l_reply.setString(ReplyKey.GameItem, p_data.getString(RequestKey.TransferItem, string.Empty));
					break;
				case PlatformAction.EarlyLockboxPurchase:
					l_success = PurchaseLockboxEarly(l_record, p_data);
					l_reply.setString(ReplyKey.GameItem, p_data.getString(RequestKey.GameItem, string.Empty));
					break;
				case PlatformAction.OpenLockbox:
					l_success = OpenLockbox(l_record, p_data, l_reply);
					break;
				case PlatformAction.UpdateLoadout:
					l_success = UpdateLoadout(l_record, p_data);
					break;
				case PlatformAction.SelectSkill:
					l_success = SelectSkill(l_record, p_data);
					break;
				case PlatformAction.EquipSkin:
					l_success = EquipSkin(l_record, p_data);
					break;
				case PlatformAction.EquipVanityItem:
					l_success = EquipVanityItem(l_record, p_data);
					break;
				case PlatformAction.ChangeNickname:
					l_success = ChangeNickname(l_record, p_data.getString(RequestKey.Nickname, null));
					break;
				case PlatformAction.RumPlayerGukeySearch:
					PlayerRecord l_found = FindByNickname(p_data.getString(RequestKey.Nickname, string.Empty));
					l_success = l_found != null;
					if (l_success)
					{
						l_reply.setString(ReplyKey.RumPlayerGukey, l_found.Id);
					}
					break;
				case PlatformAction.ChangePlayerPrefs:
					string l_prefs = p_data.getString(RequestKey.PlayerPrefs, null);
					l_success = !string.IsNullOrEmpty(l_prefs);
					if (l_success)
					{
						l_record.Profile.getEsObject(ProfileKey.Preferences).setString("a", l_prefs);
						l_reply.setString(ReplyKey.PlayerPrefs, l_prefs);
					}
					break;
				case PlatformAction.ChangeRegion:
					string l_region = p_data.getString(RequestKey.Region, null);
					l_success = KnownRegions().Contains(l_region);
					if (l_success)
					{
						l_record.Profile.setString(ProfileKey.PreferredRegion, l_region);
					}
					l_reply.setString(ReplyKey.Region, l_region ?? string.Empty);
					break;
				case PlatformAction.GetNearbyRankings:
					l_success = FillRankings(l_reply, p_data.getString(RequestKey.RankingsPlayer, null), -1);
					break;
				case PlatformAction.GetTopRankings:
					l_success = FillRankings(l_reply, p_data.getString(RequestKey.RankingsPlayer, null), p_data.getInteger(RequestKey.RankingsOffset, 0));
					break;
				case PlatformAction.OpenPaywallTelemetry:
				case PlatformAction.SessionStart:
					// Notices: taken note of (PluginRequests) and acknowledged.
					break;
				default:
					l_success = false;
					break;
			}
			l_reply.setBoolean(ReplyKey.Success, l_success);
			Send(p_session, PLAYER_UPDATE_PLUGIN, l_reply);
		}

		#region User info and item syncs
		/// <summary>
		/// Rentals whose time has passed are marked expired, the items the client lacks (all of them at the first user
		/// info of a login) go out as a player item sync, then the profile ("b"); then the player's user variables
		/// are updated, which ends the client's login.
		/// </summary>
		private void SendUserInfo(Session p_session, PlayerRecord p_record)
		{
			ExpireRentals(p_record);
			if (p_record.SendAllItems || p_record.ChangedItems.Count > 0 || p_record.RemovedItems.Count > 0)
			{
				EsObject l_sync = new EsObject();
				l_sync.setByte(ACTION, PlatformAction.PlayerItemSync);
				FillItemSync(p_record, l_sync, p_record.SendAllItems);
				Send(p_session, PLAYER_UPDATE_PLUGIN, l_sync);
			}

			EsObject l_answer = new EsObject();
			l_answer.setByte(ACTION, PlatformAction.UpdateUserInfo);
			l_answer.setEsObject(PAYLOAD, p_record.Profile);
			Send(p_session, PLAYER_UPDATE_PLUGIN, l_answer);
			p_session.Connection.Push(new UserVariableUpdateEvent());
		}

		/// <summary>
		/// An item sync: all the player's items, or those changed since the last sync with the removed ones ("c");
		/// the client then has them all.
		/// </summary>
		private static void FillItemSync(PlayerRecord p_record, EsObject p_sync, bool p_all)
		{
			List<EsObject> l_items = p_record.Items.FindAll(l_item => p_all || p_record.ChangedItems.Contains(l_item.getString(ItemKey.Id)));
			p_sync.setEsObjectArray(PAYLOAD, l_items.ToArray());
			p_sync.setStringArray(ReplyKey.DeletedItems, p_record.RemovedItems.ToArray());
			p_record.ChangedItems.Clear();
			p_record.RemovedItems.Clear();
			p_record.SendAllItems = false;
		}
		#endregion

		#region Purchases
		/// <summary>
		/// A game item bought for a period in a currency: it must be available, priced for that period and currency
		/// (a loadout by the number the player has), one the player may get, and the wallet must hold the price.
		/// </summary>
		private bool Purchase(PlayerRecord p_record, EsObject p_data)
		{
			string l_gameItemId = p_data.getString(RequestKey.GameItem, null);
			EsObject l_gameItem = FindGameItem(l_gameItemId);
			if (l_gameItem == null || !l_gameItem.getBoolean(GameItemKey.Available, false))
			{
				return false;
			}

			byte l_currency = p_data.getByte(RequestKey.Currency);
			short l_period = p_data.getShort(RequestKey.Period, Period.PermanentKey);
			int l_position = l_gameItem.getByte(GameItemKey.Type) == GameItemType.Loadout ? p_record.Items.FindAll(l_item => l_item.getString(ItemKey.GameItem) == l_gameItemId).Count : 0;
			int l_price = PriceOf(l_gameItem, l_period, l_currency, l_position);
			if (l_price < 0 || !CanGrant(p_record, l_gameItem) || !Charge(p_record, l_currency, l_price))
			{
				return false;
			}
			Grant(p_record, l_gameItem, l_period);
			return true;
		}

		/// <summary>
		/// A consumable bought and used at once: a level up (one level, a bundle's levels, or up to the maximum) of a
		/// hero below the maximum level, priced by the hero's level; a skill respec of a loadout; a subscription; a
		/// credit prize. Other consumables are refused.
		/// </summary>
		private bool Consume(PlayerRecord p_record, EsObject p_data)
		{
			EsObject l_gameItem = FindGameItem(p_data.getString(RequestKey.Consumable, null));
			if (l_gameItem == null)
			{
				return false;
			}
			byte l_currency = p_data.getByte(RequestKey.Currency);
			short l_period = p_data.getShort(RequestKey.Period, Period.PermanentKey);
			string l_target = p_data.getString(RequestKey.PlayerItem, null);
			byte l_type = l_gameItem.getByte(GameItemKey.Type);
			switch (l_type)
			{
				case GameItemType.LevelUp:
				case GameItemType.LevelUpBundle:
				case GameItemType.MaximizeLevel:
					EsObject l_hero = FindItem(p_record, l_target, ItemType.Hero);
					if (l_hero == null || l_hero.getInteger(ItemKey.HeroLevel, 1) >= MaxLevel())
					{
						return false;
					}
					int l_level = l_hero.getInteger(ItemKey.HeroLevel, 1);
					int l_levels = l_type == GameItemType.LevelUp ? 1 : l_type == GameItemType.LevelUpBundle ? l_gameItem.getInteger(GameItemKey.N) : MaxLevel() - l_level;
					if (!Charge(p_record, l_currency, PriceOf(l_gameItem, l_period, l_currency, l_level - 1)))
					{
						return false;
					}
					RaiseLevel(l_hero, Math.Min(l_levels, MaxLevel() - l_level));
					l_hero.setInteger(ItemKey.HeroXP, 0);
					MarkChanged(p_record, l_hero);
					return true;
				case GameItemType.Respec:
					EsObject l_loadout = FindItem(p_record, l_target, ItemType.Loadout);
					if (l_loadout == null || !Charge(p_record, l_currency, PriceOf(l_gameItem, l_period, l_currency, 0)))
					{
						return false;
					}
					l_loadout.setIntegerArray(ItemKey.LoadoutSkills, new int[0]);
					l_loadout.setInteger(ItemKey.LoadoutUsedSkillPoints, 0);
					MarkChanged(p_record, l_loadout);
					return true;
				case GameItemType.Subscription:
					if (!Charge(p_record, l_currency, PriceOf(l_gameItem, l_period, l_currency, 0)))
					{
						return false;
					}
					EsObject l_subscription = new EsObject();
					l_subscription.setLong("a", ServerTime + l_gameItem.getInteger(GameItemKey.N) * 86400000L);
					l_subscription.setBoolean("b", false);
					l_subscription.setBoolean("c", true);
					l_subscription.setByte("d", l_gameItem.getByte(GameItemKey.O));
					l_subscription.setString("e", l_gameItem.getString(GameItemKey.Id));
					l_subscription.setBoolean("f", false);
					p_record.Profile.setEsObject(ProfileKey.SubscriptionInfo, l_subscription);
					return true;
				case GameItemType.CreditPrize:
					if (!Charge(p_record, l_currency, PriceOf(l_gameItem, l_period, l_currency, 0)))
					{
						return false;
					}
					Grant(p_record, l_gameItem, l_period);
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// XP of heroes at the maximum level ("f", with as many charges each in "q") given to a hero below it ("t"):
		/// each charge moves the XP transfer item's amount ("n") and costs its price; the receiver levels up as its XP
		/// reaches each level's.
		/// </summary>
		private bool TransferXP(PlayerRecord p_record, EsObject p_data)
		{
			EsObject l_gameItem = FindGameItem(p_data.getString(RequestKey.TransferItem, null));
			string[] l_from = p_data.getStringArray(RequestKey.TransferFrom, new string[0]);
			int[] l_charges = p_data.getIntegerArray(RequestKey.TransferQuantities, new int[0]);
			EsObject l_receiver = FindItem(p_record, p_data.getString(RequestKey.TransferTo, null), ItemType.Hero);
			if (l_gameItem == null || l_gameItem.getByte(GameItemKey.Type) != GameItemType.XPTransfer || l_receiver == null
				|| l_receiver.getInteger(ItemKey.HeroLevel, 1) >= MaxLevel() || l_from.Length != l_charges.Length)
			{
				return false;
			}

			int l_amount = l_gameItem.getInteger(GameItemKey.XPTransferAmount, 0);
			int l_total = 0;
			List<EsObject> l_donors = new List<EsObject>();
			for (int i = 0; i < l_from.Length; i++)
			{
				EsObject l_donor = FindItem(p_record, l_from[i], ItemType.Hero);
				if (l_donor == null || l_donor == l_receiver || l_charges[i] <= 0 || l_donor.getInteger(ItemKey.HeroLevel, 1) < MaxLevel()
					|| l_donor.getInteger(ItemKey.HeroXP, 0) < l_charges[i] * l_amount)
				{
					return false;
				}
				l_donors.Add(l_donor);
				l_total += l_charges[i];
			}
			byte l_currency = p_data.getByte(RequestKey.Currency);
			int l_price = PriceOf(l_gameItem, Period.PermanentKey, l_currency, 0);
			if (l_amount <= 0 || l_total <= 0 || l_price < 0 || !Charge(p_record, l_currency, (long)l_price * l_total))
			{
				return false;
			}

			for (int i = 0; i < l_donors.Count; i++)
			{
				l_donors[i].setInteger(ItemKey.HeroXP, l_donors[i].getInteger(ItemKey.HeroXP, 0) - l_charges[i] * l_amount);
				MarkChanged(p_record, l_donors[i]);
			}
			AddXP(l_receiver, l_total * l_amount);
			MarkChanged(p_record, l_receiver);
			return true;
		}

		/// <summary>
		/// A lockbox bought before its own currency ("lc", the lockbox's) has reached its price: its credit price is cut
		/// by the share of the lockbox currency the player holds, as the client shows it, and charged in the paying
		/// currency ("c"); that much lockbox currency is used up.
		/// </summary>
		private bool PurchaseLockboxEarly(PlayerRecord p_record, EsObject p_data)
		{
			EsObject l_lockbox = FindGameItem(p_data.getString(RequestKey.GameItem, null));
			byte l_lockboxCurrency = p_data.getByte(RequestKey.LockboxCurrency);
			if (l_lockbox == null || l_lockbox.getByte(GameItemKey.Type) != GameItemType.Lockbox
				|| (l_lockbox.getShort(GameItemKey.N, 0) & 0xFF) != l_lockboxCurrency)
			{
				return false;
			}

			byte l_currency = p_data.getByte(RequestKey.Currency);
			int l_fullPrice = PriceOf(l_lockbox, Period.PermanentKey, CREDITS, 0);
			int l_lockboxPrice = PriceOf(l_lockbox, Period.PermanentKey, l_lockboxCurrency, 0);
			long l_held = Balance(p_record, l_lockboxCurrency);
			long l_price = l_fullPrice;
			if (l_lockboxPrice > -1 && l_held >= l_lockboxPrice)
			{
				l_price = 0;
			}
			else if (l_lockboxPrice > 0)
			{
				l_price = Math.Max((long)Math.Ceiling((1.0 - (double)l_held / l_lockboxPrice) * l_fullPrice), 1);
				if (l_price == l_fullPrice && l_held > 0)
				{
					l_price = l_fullPrice - 1;
				}
			}
			if (l_fullPrice < 0 || !Charge(p_record, l_currency, l_price))
			{
				return false;
			}
			if (l_lockboxPrice > 0)
			{
				SetBalance(p_record, l_lockboxCurrency, l_held - Math.Min(l_held, l_lockboxPrice));
			}
			Grant(p_record, l_lockbox, Period.PermanentKey);
			return true;
		}
		#endregion

		#region Lockboxes
		/// <summary>
		/// The player's lockbox ("lb") is opened: a prize is drawn from its drops (those the player may get; rare
		/// ones a third as likely), given to the player (for good, or for a day when the drop is not permanent), and
		/// the lockbox is used up. The reply names the prize ("oi") and its period key ("op").
		/// </summary>
		private bool OpenLockbox(PlayerRecord p_record, EsObject p_data, EsObject p_reply)
		{
			EsObject l_box = FindItem(p_record, p_data.getString(RequestKey.PlayerLockbox, null), ItemType.Lockbox);
			EsObject l_lockbox = l_box == null ? null : FindGameItem(l_box.getString(ItemKey.GameItem));
			if (l_lockbox == null)
			{
				return false;
			}

			string[] l_models = l_lockbox.getStringArray(GameItemKey.LockboxDropModels, new string[0]);
			int[] l_drops = l_lockbox.getIntegerArray(GameItemKey.LockboxDropData, new int[0]);
			List<int> l_draw = new List<int>();
			for (int i = 0; i < l_models.Length && i < l_drops.Length; i++)
			{
				EsObject l_prize = FindGameItem(l_models[i]);
				if (l_prize != null && CanGrant(p_record, l_prize))
				{
					bool l_rare = ((l_drops[i] >> 16) & 0xFF) == 2;
					for (int j = l_rare ? 0 : 1; j < 3; j++)
					{
						l_draw.Add(i);
					}
				}
			}
			if (l_draw.Count == 0)
			{
				return false;
			}

			int l_drawn = l_draw[m_random.Next(l_draw.Count)];
			short l_period = ((l_drops[l_drawn] >> 24) & 0xFF) != 0 ? Period.PermanentKey : (short)(Period.Limited << 8);
			Grant(p_record, FindGameItem(l_models[l_drawn]), l_period);
			RemoveItem(p_record, l_box);
			p_reply.setString(ReplyKey.OpenedItem, l_models[l_drawn]);
			p_reply.setShort(ReplyKey.OpenedItemPeriod, l_period);
			return true;
		}
		#endregion

		#region Heroes and loadouts
		/// <summary>
		/// The player's loadout ("l") gets the weapons given for its slots ("1" primary, "2" secondary, "3" explosive,
		/// "4" melee): each one of the player's usable weapons, of the slot's weapon type and for the loadout's hero;
		/// and the name given ("n"). Anything wrong changes nothing.
		/// </summary>
		private bool UpdateLoadout(PlayerRecord p_record, EsObject p_data)
		{
			EsObject l_loadout = FindItem(p_record, p_data.getString(RequestKey.PlayerItem, null), ItemType.Loadout);
			EsObject l_hero = l_loadout == null ? null : FindItem(p_record, l_loadout.getString(ItemKey.LoadoutHero), ItemType.Hero);
			if (l_hero == null)
			{
				return false;
			}
			int l_heroClass = FindGameItem(l_hero.getString(ItemKey.GameItem)).getInteger(GameItemKey.N);
			for (int i = 0; i < m_loadoutSlots.Length; i++)
			{
				if (!p_data.variableExists(m_loadoutSlots[i]))
				{
					continue;
				}
				EsObject l_weapon = FindItem(p_record, p_data.getString(m_loadoutSlots[i]), ItemType.Weapon);
				EsObject l_gameWeapon = l_weapon == null ? null : FindGameItem(l_weapon.getString(ItemKey.GameItem));
				if (l_gameWeapon == null || !IsUsable(l_weapon)
					|| ((l_gameWeapon.getInteger(GameItemKey.WeaponTierTypeCategory, 0) >> 8) & 0xFF) != m_loadoutSlotTypes[i]
					|| !IsBitSet(l_gameWeapon.getIntegerArray(GameItemKey.WeaponHeroes, null), l_heroClass))
				{
					return false;
				}
			}

			for (int i = 0; i < m_loadoutSlots.Length; i++)
			{
				if (p_data.variableExists(m_loadoutSlots[i]))
				{
					l_loadout.setString(m_loadoutSlotKeys[i], p_data.getString(m_loadoutSlots[i]));
				}
			}
			string l_name = p_data.getString(RequestKey.LoadoutName, null);
			if (!string.IsNullOrEmpty(l_name))
			{
				l_loadout.setString(ItemKey.LoadoutName, l_name);
			}
			MarkChanged(p_record, l_loadout);
			return true;
		}

		/// <summary>
		/// A skill ("s") of the hero's skill tree added to the player's loadout ("l"): not taken yet, a root of the tree
		/// or a child of a skill taken, and costing (by its depth, the skill cost setting) no more than the hero's
		/// skill points the loadout has left.
		/// </summary>
		private bool SelectSkill(PlayerRecord p_record, EsObject p_data)
		{
			EsObject l_loadout = FindItem(p_record, p_data.getString(RequestKey.PlayerItem, null), ItemType.Loadout);
			EsObject l_hero = l_loadout == null ? null : FindItem(p_record, l_loadout.getString(ItemKey.LoadoutHero), ItemType.Hero);
			if (l_hero == null)
			{
				return false;
			}
			int l_skill = p_data.getInteger(RequestKey.Skill);
			List<int> l_skills = new List<int>(l_loadout.getIntegerArray(ItemKey.LoadoutSkills, new int[0]));
			EsObject[] l_nodes = FindGameItem(l_hero.getString(ItemKey.GameItem)).getEsObject(GameItemKey.HeroSkillTree).getEsObjectArray("a");
			EsObject l_node = Array.Find(l_nodes, l_each => l_each.getInteger("a") == l_skill);
			if (l_node == null || l_skills.Contains(l_skill))
			{
				return false;
			}
			int[] l_parents = l_node.getIntegerArray("d", new int[0]);
			if (l_parents.Length > 0 && !Array.Exists(l_parents, l_skills.Contains))
			{
				return false;
			}
			int l_cost = SkillCost(l_node.getInteger("c"));
			int l_used = l_loadout.getInteger(ItemKey.LoadoutUsedSkillPoints, 0);
			if (l_cost < 0 || l_hero.getInteger(ItemKey.HeroSkillPoints, 0) - l_used < l_cost)
			{
				return false;
			}

			l_skills.Add(l_skill);
			l_loadout.setIntegerArray(ItemKey.LoadoutSkills, l_skills.ToArray());
			l_loadout.setInteger(ItemKey.LoadoutUsedSkillPoints, l_used + l_cost);
			MarkChanged(p_record, l_loadout);
			return true;
		}

		/// <summary>The player's hero ("ph") wears the player's skin ("phs") when the skin is usable and of its class.</summary>
		private bool EquipSkin(PlayerRecord p_record, EsObject p_data)
		{
			EsObject l_hero = FindItem(p_record, p_data.getString(RequestKey.PlayerHero, null), ItemType.Hero);
			EsObject l_skin = FindItem(p_record, p_data.getString(RequestKey.PlayerHeroSkin, null), ItemType.HeroSkin);
			if (l_hero == null || l_skin == null || !IsUsable(l_skin)
				|| FindGameItem(l_skin.getString(ItemKey.GameItem)).getInteger(GameItemKey.N) != FindGameItem(l_hero.getString(ItemKey.GameItem)).getInteger(GameItemKey.N))
			{
				return false;
			}
			l_hero.setString(ItemKey.HeroSkin, l_skin.getString(ItemKey.Id));
			MarkChanged(p_record, l_hero);
			return true;
		}

		/// <summary>
		/// The player's vanity item ("pv") put on the hero ("ph") at its location, replacing what was there; or, with
		/// "vu", taken off (it must be on).
		/// </summary>
		private bool EquipVanityItem(PlayerRecord p_record, EsObject p_data)
		{
			EsObject l_hero = FindItem(p_record, p_data.getString(RequestKey.PlayerHero, null), ItemType.Hero);
			EsObject l_vanity = FindItem(p_record, p_data.getString(RequestKey.PlayerVanityItem, null), ItemType.VanityItem);
			if (l_hero == null || l_vanity == null || !IsUsable(l_vanity))
			{
				return false;
			}
			string l_vanityId = l_vanity.getString(ItemKey.Id);
			byte l_location = (byte)FindGameItem(l_vanity.getString(ItemKey.GameItem)).getInteger(GameItemKey.N);
			List<string> l_ids = new List<string>(l_hero.getStringArray(ItemKey.HeroVanityItems, new string[0]));
			List<byte> l_locations = new List<byte>(l_hero.getByteArray(ItemKey.HeroVanityLocations, new byte[0]));
			int l_index = p_data.getBoolean(RequestKey.VanityUnequip, false) ? l_ids.IndexOf(l_vanityId) : l_locations.IndexOf(l_location);
			if (l_index >= 0)
			{
				l_ids.RemoveAt(l_index);
				l_locations.RemoveAt(l_index);
			}
			else if (p_data.getBoolean(RequestKey.VanityUnequip, false))
			{
				return false;
			}
			if (!p_data.getBoolean(RequestKey.VanityUnequip, false))
			{
				l_ids.Add(l_vanityId);
				l_locations.Add(l_location);
			}
			l_hero.setStringArray(ItemKey.HeroVanityItems, l_ids.ToArray());
			l_hero.setByteArray(ItemKey.HeroVanityLocations, l_locations.ToArray());
			MarkChanged(p_record, l_hero);
			return true;
		}

		private void RaiseLevel(EsObject p_hero, int p_levels)
		{
			p_hero.setInteger(ItemKey.HeroLevel, p_hero.getInteger(ItemKey.HeroLevel, 1) + p_levels);
			p_hero.setInteger(ItemKey.HeroSkillPoints, p_hero.getInteger(ItemKey.HeroSkillPoints, 0) + p_levels);
		}

		/// <summary>XP added to a hero, which levels up (a skill point a level) while its XP reaches the level's.</summary>
		private void AddXP(EsObject p_hero, int p_xp)
		{
			int[] l_curve = XPCurve();
			int l_xp = p_hero.getInteger(ItemKey.HeroXP, 0) + p_xp;
			int l_level = p_hero.getInteger(ItemKey.HeroLevel, 1);
			while (l_level < l_curve.Length && l_xp >= l_curve[l_level])
			{
				l_xp -= l_curve[l_level];
				RaiseLevel(p_hero, 1);
				l_level++;
			}
			p_hero.setInteger(ItemKey.HeroXP, l_xp);
			p_hero.setInteger(ItemKey.HeroTotalXP, p_hero.getInteger(ItemKey.HeroTotalXP, 0) + p_xp);
		}

		/// <summary>The XP from each level to the next (the hero XP curve setting); its length is the maximum level.</summary>
		private int[] XPCurve()
		{
			EsObject l_setting = Settings.Find(l_each => l_each.getByte(SettingKind.Key) == SettingKind.HeroXPCurve);
			return l_setting == null ? new int[0] : l_setting.getIntegerArray("b");
		}

		private int MaxLevel()
		{
			return XPCurve().Length;
		}

		/// <summary>The skill points a skill at that depth costs (the skill cost setting), -1 when it has no cost.</summary>
		private int SkillCost(int p_depth)
		{
			EsObject l_setting = Settings.Find(l_each => l_each.getByte(SettingKind.Key) == SettingKind.SkillCost);
			EsObject l_cost = l_setting == null ? null : Array.Find(l_setting.getEsObjectArray("b"), l_each => l_each.getInteger("a") == p_depth);
			return l_cost == null ? -1 : l_cost.getInteger("b");
		}

		private static bool IsBitSet(int[] p_bits, int p_bit)
		{
			return p_bits != null && p_bit >= 0 && p_bit / 32 < p_bits.Length && (p_bits[p_bit / 32] & (1 << (p_bit % 32))) != 0;
		}
		#endregion

		#region Nickname, region, rankings
		/// <summary>
		/// The nickname must follow the rule the client checks (3 to 12 letters, digits, '-', '_', '.', starting with a
		/// letter, no character four times in a row) and not be another player's (in any case).
		/// </summary>
		private bool ChangeNickname(PlayerRecord p_record, string p_nickname)
		{
			if (string.IsNullOrEmpty(p_nickname) || !m_nicknameRule.IsMatch(p_nickname) || m_repeatedCharacters.IsMatch(p_nickname.ToLowerInvariant()))
			{
				return false;
			}
			PlayerRecord l_owner = FindByNickname(p_nickname);
			if (l_owner != null && l_owner != p_record)
			{
				return false;
			}
			p_record.Profile.setString(ProfileKey.Nickname, p_nickname);
			return true;
		}

		private PlayerRecord FindByNickname(string p_nickname)
		{
			foreach (PlayerRecord l_record in m_records.Values)
			{
				if (string.Equals(l_record.Profile.getString(ProfileKey.Nickname), p_nickname, StringComparison.OrdinalIgnoreCase))
				{
					return l_record;
				}
			}
			return null;
		}

		/// <summary>The regions the server's maps are available in (the server map info setting's "d" lists).</summary>
		private List<string> KnownRegions()
		{
			List<string> l_regions = new List<string>();
			foreach (EsObject l_setting in Settings.FindAll(l_each => l_each.getByte(SettingKind.Key) == SettingKind.ServerMapInfo))
			{
				foreach (EsObject l_map in l_setting.getEsObjectArray("l"))
				{
					l_regions.AddRange(l_map.getStringArray("d", new string[0]));
				}
			}
			return l_regions;
		}

		/// <summary>
		/// A page of the ranking of every player the server knows, by rating (then nickname): from the offset (top
		/// rankings), or around the player (nearby rankings, p_offset -1), who must be known. Each entry: rank ("rk",
		/// from 1), nickname ("rn"), rating ("rt").
		/// </summary>
		private bool FillRankings(EsObject p_reply, string p_playerId, int p_offset)
		{
			List<PlayerRecord> l_ranking = new List<PlayerRecord>(m_records.Values);
			l_ranking.Sort((l_a, l_b) =>
			{
				int l_byRating = l_b.Profile.getInteger(ProfileKey.Rating).CompareTo(l_a.Profile.getInteger(ProfileKey.Rating));
				return l_byRating != 0 ? l_byRating : string.CompareOrdinal(l_a.Profile.getString(ProfileKey.Nickname), l_b.Profile.getString(ProfileKey.Nickname));
			});
			int l_mine = l_ranking.FindIndex(l_record => l_record.Id == p_playerId);
			if (l_mine < 0)
			{
				return false;
			}
			int l_first = p_offset >= 0 ? p_offset : Math.Max(0, Math.Min(l_mine - RANKING_PAGE / 2, l_ranking.Count - RANKING_PAGE));

			List<EsObject> l_entries = new List<EsObject>();
			for (int i = l_first; i < l_ranking.Count && i < l_first + RANKING_PAGE; i++)
			{
				EsObject l_entry = new EsObject();
				l_entry.setInteger(ReplyKey.Rank, i + 1);
				l_entry.setString(ReplyKey.PlayerName, l_ranking[i].Profile.getString(ProfileKey.Nickname));
				l_entry.setInteger(ReplyKey.Rating, l_ranking[i].Profile.getInteger(ProfileKey.Rating));
				l_entries.Add(l_entry);
			}
			p_reply.setEsObjectArray(ReplyKey.RankingEntries, l_entries.ToArray());
			return true;
		}
		#endregion
	}
}
