/*
 * Static factories that pack client requests into EsObject messages for the Electroserver API.
 * Every builder writes a byte action code under key "a" and then adds its own fields under short
 * string keys. The builders share no state, so they can be called in any order. The nested
 * constants class lists those field keys, but the builders write the same keys as literals.
 */
using Electrotank.Electroserver5.Api;
using UnityEngine;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.ballistic.model.settings.pricemodel;
using com.branevia.platform.model.request;

namespace com.branevia.platform.business.mapping
{
	public class EsObjectRequestBuilder
	{
		/// <summary>
		/// The method bodies below do not reference these constants, so changing a value here does
		/// not change what is sent; the literals must be kept in step by hand.
		/// </summary>
		public class MappingConstants
		{
			public const string CURRENCY_TO_USE = "c";

			public const string PURCHASE_PERIOD = "p";

			public const string ITEM_TYPE_GUKEY = "i";

			public const string CONSUMABLE_ID = "ci";

			public const string PLAYER_ITEM_ID = "l";

			public const string PRIMARY_WEAPON_ID = "1";

			public const string SECONDARY_WEAPON_ID = "2";

			public const string EXPLOSIVE_ID = "3";

			public const string MELEE_WEAPON_ID = "4";

			public const string NAME = "n";

			public const string SKILL = "s";

			public const string ES_PLAYER_PREFS = "pp";

			public const string SELECTED_REGION = "b";

			/// <summary>
			/// Shares the key "c" with CURRENCY_TO_USE; the region change request that uses it
			/// carries no currency, so the two never meet in one message.
			/// </summary>
			public const string FORCE_SAVE = "c";

			public const string PLAYER_ITEM_FROM_ID = "f";

			public const string PLAYER_ITEM_TO_ID = "t";

			public const string GAME_ITEM_ID = "g";

			public const string QUANTITY = "q";

			public const string NEARBY_RANKINGS = "r";

			public const string TOP_RANKING_OFFSET = "ro";

			public const string PLAYER_HERO_SKIN_ID = "phs";

			public const string PLAYER_HERO_ID = "ph";

			public const string PLAYER_VANITY_ITEM_ID = "pv";

			public const string PLAYER_VANITY_ITEM_REQUEST_IS_UNEQUIP = "vu";

			public const string PLAYER_LOCKBOX_ID = "lb";

			public const string PLAYER_LOCKBOX_IS_OPEN_AGAIN = "la";

			public const string EARLY_LOCKBOX_CURRENCY = "lc";

			public const string PLAYERITEM_SYNC_SEND_ALL = "sa";
		}

		public static EsObject BuildSessionStart()
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 17);
			return esObject;
		}

		public static EsObject BuildItemPurchaseRequest(string p_gameItemId, InGameCurrency p_currency, PurchasePeriod p_purchasePeriod)
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 2);
			// The currency goes out as its enum value cast to a byte, so the enum's underlying
			// values must stay within 0 to 255. p_purchasePeriod is dereferenced without a check
			// here, so unlike in the consumable builder it must not be null.
			esObject.setByte("c", (byte)p_currency);
			esObject.setString("i", p_gameItemId);
			esObject.setShort("p", p_purchasePeriod.getPurchasePeriodKey());
			return esObject;
		}

		public static EsObject BuildLockboxOpenRequest(string p_playerLockboxId, bool p_isOpenAgain)
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 22);
			esObject.setString("lb", p_playerLockboxId);
			esObject.setBoolean("la", p_isOpenAgain);
			return esObject;
		}

		public static EsObject BuildEarlyLockboxUnlockRequest(string p_lockboxGameItemId, InGameCurrency p_lockboxCurrency, InGameCurrency p_purchaseCurrency)
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 23);
			// Two currencies travel here, the one paid with under "c" and the lockbox's own under
			// "lc", so the caller must not swap the two currency arguments.
			esObject.setByte("c", (byte)p_purchaseCurrency);
			esObject.setByte("lc", (byte)p_lockboxCurrency);
			esObject.setString("i", p_lockboxGameItemId);
			// The period is always built as Limited here rather than taken from the caller.
			PurchasePeriod purchasePeriod = new PurchasePeriod(PeriodMode.Limited);
			esObject.setShort("p", purchasePeriod.getPurchasePeriodKey());
			return esObject;
		}

		public static EsObject BuildConsumablePurchaseRequest(string p_consumableItemId, InGameCurrency p_currency, PurchasePeriod p_purchasePeriod)
		{
			// Delegates with a null player item id, so the resulting message has no "l" key.
			return BuildConsumablePurchaseRequest(null, p_consumableItemId, p_currency, p_purchasePeriod);
		}
        public static EsObject BuildTransferConsumableRequest(string[] p_from, string p_to, string p_gameItem, InGameCurrency p_currency, int[] quantity)
        {
            EsObject esObject = new EsObject();
            // A transfer sends source ids, a destination, a game item, a currency and an array of
            // quantities, but no purchase period.
            esObject.setByte("a", 16);
            esObject.setStringArray("f", p_from);
            esObject.setString("t", p_to);
            esObject.setString("g", p_gameItem);
            esObject.setByte("c", (byte)p_currency);
            esObject.setIntegerArray("q", quantity);

            return esObject;
        }
		public static EsObject BuildConsumablePurchaseRequest(string p_playerItemId, string p_consumableItemId, InGameCurrency p_currency, PurchasePeriod p_purchasePeriod)
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 13);
			// Optional fields are left out rather than sent empty: a null player item id omits "l"
			// and a null period omits "p".
			if (p_playerItemId != null)
			{
				esObject.setString("l", p_playerItemId);
			}
			esObject.setString("ci", p_consumableItemId);
			esObject.setByte("c", (byte)p_currency);
			if (p_purchasePeriod != null)
			{
				esObject.setShort("p", p_purchasePeriod.getPurchasePeriodKey());
			}
			return esObject;
		}

		public static EsObject BuildUpdateLoadoutRequest(string p_loadoutId, PlayerLoadout p_newPlayerLoadout)
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 1);
			esObject.setString("l", p_loadoutId);
			// Each slot and the name are sent only when non-empty, so a loadout with only a name
			// produces just the keys "a", "l" and "n"; p_newPlayerLoadout itself must not be null.
			if (!string.IsNullOrEmpty(p_newPlayerLoadout.PrimaryWeaponId))
			{
				esObject.setString("1", p_newPlayerLoadout.PrimaryWeaponId);
			}
			if (!string.IsNullOrEmpty(p_newPlayerLoadout.SecondaryWeaponId))
			{
				esObject.setString("2", p_newPlayerLoadout.SecondaryWeaponId);
			}
			if (!string.IsNullOrEmpty(p_newPlayerLoadout.ExplosiveId))
			{
				esObject.setString("3", p_newPlayerLoadout.ExplosiveId);
			}
			if (!string.IsNullOrEmpty(p_newPlayerLoadout.MeleeWeaponId))
			{
				esObject.setString("4", p_newPlayerLoadout.MeleeWeaponId);
			}
			if (!string.IsNullOrEmpty(p_newPlayerLoadout.Name))
			{
				esObject.setString("n", p_newPlayerLoadout.Name);
			}
			return esObject;
		}

		public static EsObject BuildSelectSkillRequest(string p_loadoutId, HeroSkill skill)
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 3);
			esObject.setString("l", p_loadoutId);
			// The skill is sent as its integer enum value, so renumbering HeroSkill changes what
			// the server receives.
			esObject.setInteger("s", (int)skill);
			return esObject;
		}

		public static EsObject BuildEquipSkinRequest(string p_playerHeroId, string p_playerHeroSkinId)
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 21);
			esObject.setString("ph", p_playerHeroId);
			esObject.setString("phs", p_playerHeroSkinId);
			return esObject;
		}

        public static EsObject BuildEquipVanityRequest(string p_playerHeroId, string p_playerVanityItemId)
        {
            EsObject esObject = new EsObject();
            // Equip and unequip share action code 25 and differ only in the "vu" flag, false here
            // and true in the unequip builder.
            esObject.setByte("a", 25);
            esObject.setString("ph", p_playerHeroId);
            esObject.setString("pv", p_playerVanityItemId);
            esObject.setBoolean("vu", false);
            return esObject;
        }
        public static EsObject BuildUnequipVanityRequest(string p_playerHeroId, string p_playerVanityItemId)
        {
            EsObject esObject = new EsObject();
            esObject.setByte("a", 25);
            esObject.setString("ph", p_playerHeroId);
            esObject.setString("pv", p_playerVanityItemId);
            esObject.setBoolean("vu", true);
            return esObject;
        }
        public static EsObject BuildUpdatePlayerPrefsRequest(string preferences)
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 11);
			esObject.setString("pp", preferences);
			return esObject;
		}

		public static EsObject BuildUserInfoRequest()
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 12);
			return esObject;
		}

		public static EsObject BuildUpdateWalletRequest()
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 6);
			return esObject;
		}

		public static EsObject BuildRegionChangeRequest(RegionChangeRequest p_request)
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 14);
			// p_request must not be null; its ForceProfileSave flag is written under "c", the key
			// that purchase requests use for currency.
			esObject.setString("b", p_request.TargetRegion);
			esObject.setBoolean("c", p_request.ForceProfileSave);
			return esObject;
		}

		public static EsObject BuildOpenPaywallTeletryRequest(OpenPaywallTelemetryRequest p_request)
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 15);
			return esObject;
		}

		public static EsObject BuildNearbyRankingsRequest(NearbyRankingsRequest p_request)
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 19);
			// Nearby and top rankings both send the ranking key under "r"; only the top request
			// adds an offset under "ro".
			esObject.setString("r", p_request.GuKey);
			return esObject;
		}

		public static EsObject BuildTopRankingsRequest(TopRankingsRequest p_request)
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 20);
			esObject.setString("r", p_request.GuKey);
			esObject.setInteger("ro", p_request.Offset);
			return esObject;
		}

		public static EsObject BuildPlayerItemSyncRequest(bool p_all)
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 24);
			// The "sa" flag is written only when true, so a false request carries no "sa" key at
			// all rather than an explicit false.
			if (p_all)
			{
				esObject.setBoolean("sa", p_all);
			}
			return esObject;
		}

		public static EsObject BuildConfigItemSyncRequest()
		{
			EsObject esObject = new EsObject();
			// This and the next two sync builders carry only their action codes 26, 27 and 28,
			// with no payload.
			esObject.setByte("a", 26);
			return esObject;
		}

		public static EsObject BuildGameItemSyncRequest()
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 27);
			return esObject;
		}

		public static EsObject BuildSettingsSyncRequest()
		{
			EsObject esObject = new EsObject();
			esObject.setByte("a", 28);
			return esObject;
		}
	}
}
