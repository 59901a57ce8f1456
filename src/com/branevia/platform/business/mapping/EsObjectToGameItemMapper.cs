/*
 * Turns EsObject messages into game item model objects. esObjectToGameItem reads a type byte under
 * key "a" and hands the message to the builder for that type. Each builder creates its own
 * instance, or fills one passed in by a more derived builder, reads its type-specific fields, and
 * then passes the same instance to the builder of its base type, so the chain ends in
 * buildGameItem, which fills the fields every item shares. Many fields arrive packed into single
 * integers, shorts or arrays and are unpacked here with shifts, masks and scaling. Hero items also
 * carry a nested skill tree, whose nodes are built and then reordered by depth and tree id.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Electrotank.Electroserver5.Api;
using Branevia.Utils;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.game.bundle;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.ballistic.model.item.game.levelgate;
using com.branevia.ballistic.model.item.game.levelgate.weaponshop;
using com.branevia.ballistic.model.item.game.hero.skill;

namespace com.branevia.platform.business.mapping
{
	/// <summary>
	/// The class holds no state and every member is static, so callers use esObjectToGameItem
	/// directly and one mapping cannot affect another.
	/// </summary>
	public class EsObjectToGameItemMapper
	{
	    /// <summary>
	    /// Keys "a" to "l" hold the fields every item shares. Type-specific fields reuse letters
	    /// from "n" onward, so a letter's meaning depends on the item type: "n" is the bundle list
	    /// for a Bundle but the duration for a Subscription. Nested objects, such as the skill
	    /// tree, its skill nodes and better-bundle entries, start again at "a". SKILL_NODES
	    /// therefore does not clash with GAME_ITEM_TYPE.
	    /// </summary>
	    private class MappingConstants {
            public const String GAME_ITEM_TYPE = "a";
            public const String ITEM_MODEL = "b";
            public const String ITEM_ID = "c";
            public const String ITEM_NAME = "d";
            /// <summary>
            /// A single integer: the upper 16 bits are the price model id and the lower 16 bits are
            /// the level gate id, unpacked in buildGameItem.
            /// </summary>
            public const String ITEM_PRICE_AND_LEVEL_GATE = "e";
            public const String ITEM_AVAILABLE = "f";
            public const String ITEM_QUALITY = "g";
            /// <summary>
            /// Integer array that buildGameItem wraps in a BigBitMask.
            /// </summary>
            public const String ITEM_UI_STATE = "h";
            public const String ITEM_AVAILABLE_FOR_SUBSCRIBERS = "i";
            public const String ITEM_MARKETING_TAG = "j";
            public const String ITEM_SORT_PRIORITY = "k";
            public const String ITEM_FEATURE_SCREEN_SORT_PRIORITY = "l";
            public const String DURATION = "n";
            public const String TYPE = "o";
            public const String ITENS_IN_BUNDLE = "n";
            public const String ITEM_SET_COLOR = "o";
            public const String CURRENCY_PRIZE_TYPE = "n";
            public const String CURRENCY_PRIZE_AMOUNT = "o";
            public const String LEVEL_COUNT = "n";
            public const String SKILL_POINTS = "n";
            public const String UNIQUE_IDENTIFIER = "n";
            public const String WEAPON_CATEGORIES = "o";
			public const String ARMOR_TYPE = "p";
			public const String AMMO_TYPE = "q";
			public const String GEAR = "r";
			public const String HEALTH = "s";
			public const String ARMOR = "t";
			public const String SKILL_TREE = "u";
			public const String PRIMARY_WEAPON_ID = "v";
			public const String SECONDARY_WEAPON_ID = "w";
			public const String MELEE_WEAPON_ID = "x";
			public const String EXPLISOVE_ID = "y";
			public const String DEFAULT_SKIN_ID = "z";
			public const String HERO_UNIQUE_IDENTIFIER = "n";		
			/// <summary>
			/// SKILL_NODES is read inside the skill tree object, and SKILL_ID through
			/// IN_TREE_POSITION are read inside each node object, not from the item itself.
			/// </summary>
			public const String SKILL_NODES = "a";
			public const String SKILL_ID = "a";
			public const String TREE_ID = "b";
			public const String DEPTH = "c";
			public const String PARENT_NODES = "d";
			public const String IN_TREE_POSITION = "e";
			public const String AVAILABLE_FOR_HEROES = "n";
			/// <summary>
			/// Byte array indexed by WeaponByteDataFields; the key below is a short array indexed
			/// by WeaponShortDataFields.
			/// </summary>
			public const String WEAPON_BYTE_DATA_FIELDS = "o";
			public const String WEAPON_SHORT_DATA_FIELDS = "p";
			public const String SINGLE_HANDED = "q";
			/// <summary>
			/// One integer that packs tier, type and category into its three lowest bytes.
			/// </summary>
			public const String WEAPON_TIER_TYPE_CATEGORY = "r";
			public const String WEAPON_ATTACHMENT_LIST = "s";
			public const String SKIN_NAME = "t";
            public const String AVAILABLE_BONUS = "u";
            public const String XP_TRANSFER_AMOUNT = "n";
			/// <summary>
			/// A short whose high byte is the lockbox type and whose low byte is the currency.
			/// </summary>
			public const String LOCKBOX_TYPE_AND_CURRENCY = "n";
            public const String LOCKBOX_REOPEN_LOCKBOX_ID = "o";
            public const String LOCKBOX_DROP_CHANCE_MODEL = "p";
            /// <summary>
            /// Integers parallel to LOCKBOX_DROP_CHANCE_MODEL, one per model, each packing four
            /// byte-sized values.
            /// </summary>
            public const String LOCKBOX_DROP_CHANCE_DATA = "q";
            /// <summary>
            /// Only its presence is checked; its value is never read.
            /// </summary>
            public const String LOCKBOX_HAS_CUSTOM_MODEL = "r";
            public const String BETTER_BUNDLE_ITEMS = "n";
            public const String BETTER_BUNDLE_BUNDLE_ITEM_ID = "a";
            public const String BETTER_BUNDLE_BUNDLE_ITEM_QUANTITY = "b";
            public const String WEAPON_SHOP_GATE_REQUIRED_ITEM_NAME = "n";
            public const String WEAPON_SHOP_GATE_QUALITY = "o";
            /// <summary>
            /// Shorts that each pack two values, split in buildWeaponShopGate.
            /// </summary>
            public const String WEAPON_SHOP_GATE_CLASSES = "p";
            public const String VANITY_ITEM_LOCATION = "n";
		}
		
		/// <summary>
		/// The numeric values of the type byte stored under GAME_ITEM_TYPE. The dispatch switch
		/// compares the byte against these values, so they must match what the sender writes.
		/// </summary>
		private enum GameItemType : byte {
			GameItem = 0,
			Consumable = 1,
			Boost = 2,
			CreditBoost = 3,
			XPBoost = 4,
			Bundle = 5,
			CreditPrize = 6,
			LevelUp = 7,
			Respec = 8,
			SkillPoint = 9,
			Hero = 10,
			HeroSkin = 11,
			Loadout = 12,
			HeroUnlock = 13,
			AmmoUnlock = 14,
			ArmorUnlock = 15,
			GearUnlock = 16,
			WeaponUnlock = 17,
			Weapon = 18,
            LevelUpBundle = 19,
            MaximizeLevel = 20,
            Subscription = 21,
            XPTransfer= 22,
            StaminaBoost = 23,
            UavMapBoost = 24,
            AmmoBoost = 25,
            ArmorBoost = 26,
            Lockbox = 27,
            BetterBundle = 28,
            UnlockableLevelGate = 29,
            WeaponShopGate = 30,
            ItemSet = 31,
            VanityItem = 32,
            PurchaseList = 33,
		}
		
		/// <summary>
		/// Positions within the byte array read from WEAPON_BYTE_DATA_FIELDS.
		/// </summary>
		private enum WeaponByteDataFields : int {
			ACCURACY = 0,
			DRAW_SPEED = 1,
			FIRE_RATE = 2,
			MOBILITY = 3,
			POWER = 4,
			WEAPON_LEVEL = 5,
		}
		
		/// <summary>
		/// Positions within the short array read from WEAPON_SHORT_DATA_FIELDS.
		/// </summary>
		private enum WeaponShortDataFields : int {
			CLIP_AMMO = 0,
			MAX_AMMO = 1,
			RANGE = 2,
			RELOAD_SPEED = 3,
		}
		
		/// <summary>
		/// Dispatches on the type byte to the matching builder. HeroUnlock through WeaponUnlock
		/// have no case, so those values fall to default, as does any unknown byte. Default logs
		/// the whole object and returns null, so callers must be ready for null.
		/// </summary>
		public static GameItem esObjectToGameItem(EsObject esObject) {
			byte itemType = esObject.getByte(MappingConstants.GAME_ITEM_TYPE);
			
			switch(itemType) {
				case (byte)GameItemType.Weapon:
				return buildWeapon(esObject);
                case (byte)GameItemType.Lockbox:
                return buildLockbox(esObject);
				case (byte)GameItemType.HeroSkin:
				return buildHeroSkin(esObject);
				case (byte)GameItemType.Hero:
				return buildHero(esObject);
				case (byte)GameItemType.Loadout:
				return buildLoadout(esObject);
                case (byte)GameItemType.WeaponShopGate:
                return buildWeaponShopGate(esObject);
                case (byte)GameItemType.UnlockableLevelGate:
                return buildUnlockableLevelGate(esObject);
				case (byte)GameItemType.Boost:
				return buildBoost(esObject);
				case (byte)GameItemType.Bundle:
				return buildBundle(esObject);
                case (byte)GameItemType.ItemSet:
                return buildItemSet(esObject);
                case (byte)GameItemType.PurchaseList:
                return buildPurchaseList(esObject);
				case (byte)GameItemType.Consumable:
				return buildConsumable(esObject);
				case (byte)GameItemType.CreditBoost:
				return buildCreditBoost(esObject);
				case (byte)GameItemType.CreditPrize:
				return buildCreditPrize(esObject);
				case (byte)GameItemType.GameItem:
				return buildGameItem(esObject);
				case (byte)GameItemType.LevelUp:
				return buildLevelUp(esObject);
				case (byte)GameItemType.Respec:
				return buildRespec(esObject);
				case (byte)GameItemType.SkillPoint:
				return buildSkillPoint(esObject);
				case (byte)GameItemType.XPBoost:
				return buildXPBoost(esObject);
                case (byte)GameItemType.LevelUpBundle:
                return buildLevelUpBundle(esObject);
                case (byte)GameItemType.MaximizeLevel:
                return buildMaximizeLevel(esObject);
                case (byte)GameItemType.Subscription:
                return buildSubscription(esObject);
                case (byte)GameItemType.XPTransfer:
                return buildXPTransfer(esObject);
                case (byte)GameItemType.StaminaBoost:
                return buildStaminaBoost(esObject);
                case (byte)GameItemType.UavMapBoost:
                return buildMapUavBoost(esObject);
                case (byte)GameItemType.AmmoBoost:
                return buildAmmoBoost(esObject);
                case (byte)GameItemType.ArmorBoost:
                return buildArmorBoost(esObject);
                case (byte)GameItemType.BetterBundle:
                return buildBetterBundle(esObject);
                case (byte)GameItemType.VanityItem:
                    return buildVanityItem(esObject);
				default:
                    Debug.LogError("EsObjectToGameItemMapper::esObjectToGameItem Couldn't parse this esobject: " + esObject);
					return null;
			}
		}
		
		/// <summary>
		/// Every builder follows this pattern. The optional instance lets a subtype builder pass
		/// its own object so base fields land on it; when called from the dispatch switch it is
		/// null and a fresh object is made. Boost itself adds nothing beyond the shared fields.
		/// </summary>
		private static Boost buildBoost(EsObject esObject, Boost boostInstance = null) {
			if(boostInstance == null) {
				boostInstance = new Boost();
			}
			buildGameItem(esObject ,boostInstance);
			
			return boostInstance;
		}
		
		/// <summary>
		/// Copies the string array under "n" into a new list. ItemSet and PurchaseList reuse this
		/// builder, passing their own instances, to fill the same list.
		/// </summary>
		private static Bundle buildBundle(EsObject esObject, Bundle bundleInstance = null) {
			if(bundleInstance == null) {
				bundleInstance	= new Bundle();
			}
			bundleInstance.ItemBundle = new List<string>(esObject.getStringArray(MappingConstants.ITENS_IN_BUNDLE));
			buildGameItem(esObject, bundleInstance);
			
			return bundleInstance;
		}

        /// <summary>
        /// Fills the bundle list and shared fields first, then sets the color from the integer
        /// under "o", using 0xFFFFFF when that key is absent.
        /// </summary>
        private static ItemSet buildItemSet(EsObject esObject, ItemSet itemSetInstance = null)
        {
            if (itemSetInstance == null)
            {
                itemSetInstance = new ItemSet();
            }
            buildBundle(esObject, itemSetInstance);
            itemSetInstance.SetIntColor(esObject.getInteger(MappingConstants.ITEM_SET_COLOR, 0xFFFFFF));

            return itemSetInstance;
        }

        private static PurchaseList buildPurchaseList(EsObject esObject, PurchaseList purchaseListInstance = null)
        {
            if (purchaseListInstance == null)
            {
                purchaseListInstance = new PurchaseList();
            }
            buildBundle(esObject, purchaseListInstance);

            return purchaseListInstance;
        }

		private static Consumable buildConsumable(EsObject esObject, Consumable consumableInstance = null) {
			if(consumableInstance == null) {
				consumableInstance = new Consumable();
			}
			buildGameItem(esObject, consumableInstance);
			
			return consumableInstance;
		}
		
		/// <summary>
		/// CreditBoost and the boosts below add no fields of their own; they differ only by runtime
		/// type and are filled entirely by buildBoost.
		/// </summary>
		private static CreditBoost buildCreditBoost(EsObject esObject, CreditBoost creditBoostInstance = null){
			if(creditBoostInstance == null) {
				creditBoostInstance = new CreditBoost();
			}
			buildBoost(esObject, creditBoostInstance);
			
			return creditBoostInstance;
		} 
		
        private static MapUavBoost buildMapUavBoost(EsObject esObject, MapUavBoost mapUavBoostInstance = null)
        {
            if (mapUavBoostInstance == null)
            {
                mapUavBoostInstance = new MapUavBoost();
            }
            buildBoost(esObject, mapUavBoostInstance);

            return mapUavBoostInstance;
        }

        private static StaminaBoost buildStaminaBoost(EsObject esObject, StaminaBoost staminaBoostInstance = null)
        {
            if (staminaBoostInstance == null)
            {
                staminaBoostInstance = new StaminaBoost();
            }
            buildBoost(esObject, staminaBoostInstance);

            return staminaBoostInstance;
        }

        private static AmmoBoost buildAmmoBoost(EsObject esObject, AmmoBoost ammoBoostInstance = null)
        {
            if (ammoBoostInstance == null)
            {
                ammoBoostInstance = new AmmoBoost();
            }
            buildBoost(esObject, ammoBoostInstance);

            return ammoBoostInstance;
        }

        private static ArmorBoost buildArmorBoost(EsObject esObject, ArmorBoost armorBoostInstance = null)
        {
            if (armorBoostInstance == null)
            {
                armorBoostInstance = new ArmorBoost();
            }
            buildBoost(esObject, armorBoostInstance);

            return armorBoostInstance;
        }
		/// <summary>
		/// Reads the prize amount from "o" and the currency from the byte under "n", then fills the
		/// consumable and shared fields.
		/// </summary>
		private static CreditPrize buildCreditPrize(EsObject esObject, CreditPrize creditPrizeInstance = null) {
			if(creditPrizeInstance == null) {
				creditPrizeInstance = new CreditPrize();
			}
			creditPrizeInstance.CreditAmmount = esObject.getInteger(MappingConstants.CURRENCY_PRIZE_AMOUNT);
            creditPrizeInstance.CurrencyType = (InGameCurrency)esObject.getByte(MappingConstants.CURRENCY_PRIZE_TYPE);
			buildConsumable(esObject, creditPrizeInstance);
			
			return creditPrizeInstance;
		}
		
		/// <summary>
		/// Fills the shared fields on any item. It runs last in each builder chain, and when called
		/// straight from the switch it creates a plain GameItem.
		/// </summary>
		private static GameItem buildGameItem(EsObject esObject, GameItem gameItem = null) {
			if (gameItem == null) {
				gameItem = new GameItem();
			}
			gameItem.ItemId = esObject.getString(MappingConstants.ITEM_ID);
			gameItem.ItemName = esObject.getString(MappingConstants.ITEM_NAME);
			gameItem.ItemModel = esObject.getString(MappingConstants.ITEM_MODEL);

            // The cast to uint makes the shift below bring in zero bits rather than copies of the
            // sign bit. For example, 0x00050003 gives PriceModelId 5 and LevelGateId 3, and an
            // absent key gives 0 for both.
            uint packedPriceLevelGateId = (uint)esObject.getInteger(MappingConstants.ITEM_PRICE_AND_LEVEL_GATE, 0);
            gameItem.PriceModelId = (int)(packedPriceLevelGateId >> 16);
            gameItem.LevelGateId = (int)(packedPriceLevelGateId & 0xFFFF);

			gameItem.Available = esObject.getBoolean(MappingConstants.ITEM_AVAILABLE, false);
			gameItem.AvailableForSubscribers = esObject.getBoolean(MappingConstants.ITEM_AVAILABLE_FOR_SUBSCRIBERS, false);
			// The integer is cast straight to ItemQuality, with 0 when the key is missing.
			gameItem.Quality = (ItemQuality) esObject.getInteger(MappingConstants.ITEM_QUALITY, 0);
			// When the key is absent, null is passed to BigBitMask.
			gameItem.UIState = new BigBitMask(esObject.getIntegerArray(MappingConstants.ITEM_UI_STATE, null));
			gameItem.MarketingTagId = esObject.getShort(MappingConstants.ITEM_MARKETING_TAG, 0);
			gameItem.SortPriority = esObject.getShort(MappingConstants.ITEM_SORT_PRIORITY, 0);
			gameItem.FeatureScreenSortPriority = esObject.getShort(MappingConstants.ITEM_FEATURE_SCREEN_SORT_PRIORITY, 0);
			
			return gameItem;
		}
		
		/// <summary>
		/// Reads the hero class, weapon categories, health and armor lists, the nested skill tree
		/// and the ids of the default equipment and skin, then the shared fields.
		/// </summary>
		private static Hero buildHero(EsObject esObject, Hero heroInstance = null) {
			if(heroInstance == null) {
				heroInstance = new Hero();
			}
			heroInstance.UniqueIdentifier = (HeroClass) esObject.getInteger(MappingConstants.UNIQUE_IDENTIFIER);
			heroInstance.AvailableWeaponCategories = com.branevia.platform.utils.ConversionUtil.CreateListFromArray<WeaponCategory>(esObject.getIntegerArray(MappingConstants.WEAPON_CATEGORIES));
			heroInstance.Health = new List<int>(esObject.getIntegerArray(MappingConstants.HEALTH));
			heroInstance.Armor = new List<int>(esObject.getIntegerArray(MappingConstants.ARMOR));
			// The skill tree is a nested EsObject under "u", built and reordered by
			// buildSkillTree.
			heroInstance.SkillTree = buildSkillTree(esObject.getEsObject(MappingConstants.SKILL_TREE));
			heroInstance.DefaultPrimaryWeaponId = esObject.getString(MappingConstants.PRIMARY_WEAPON_ID);
			heroInstance.DefaultSecondaryWeaponId = esObject.getString(MappingConstants.SECONDARY_WEAPON_ID);
			heroInstance.DefaultMeleeWeaponId = esObject.getString(MappingConstants.MELEE_WEAPON_ID);
			heroInstance.DefaultExplosiveId = esObject.getString(MappingConstants.EXPLISOVE_ID);
			heroInstance.DefaultSkinId = esObject.getString(MappingConstants.DEFAULT_SKIN_ID);
			buildGameItem(esObject, heroInstance);
			
			return heroInstance;
		}
		
		/// <summary>
		/// A skin stores the hero class it belongs to as an integer under "n"; buildLoadout reads
		/// the same key the same way.
		/// </summary>
		private static HeroSkin buildHeroSkin(EsObject esObject, HeroSkin heroSkinInstance = null) {
			if(heroSkinInstance == null) {
				heroSkinInstance = new HeroSkin();
			}
			heroSkinInstance.HeroUniqueIdentifier = (HeroClass)esObject.getInteger(MappingConstants.HERO_UNIQUE_IDENTIFIER);
			buildGameItem(esObject, heroSkinInstance);
			
			return heroSkinInstance;
		}

        /// <summary>
        /// The location is an integer under "n", cast to VanityLocation.
        /// </summary>
        private static VanityItem buildVanityItem(EsObject esObject, VanityItem vanityItemInstance = null)
        {
            if (vanityItemInstance == null)
            {
                vanityItemInstance = new VanityItem();
            }
            vanityItemInstance.Location = (VanityLocation)esObject.getInteger(MappingConstants.VANITY_ITEM_LOCATION);
            buildGameItem(esObject, vanityItemInstance);

            return vanityItemInstance;
        }

        /// <summary>
        /// Takes no instance parameter, so it always creates a new object, which buildLevelUp then
        /// fills with consumable and shared fields.
        /// </summary>
        private static MaximizeLevel buildMaximizeLevel(EsObject esObject)
        {
            MaximizeLevel instance = new MaximizeLevel();
            buildLevelUp(esObject, instance);

            return instance;
        }

        /// <summary>
        /// Reads the level count from "n" before the level-up and consumable fields are filled.
        /// </summary>
        private static LevelUpBundle buildLevelUpBundle(EsObject esObject)
        {
            LevelUpBundle instance = new LevelUpBundle();
            instance.LevelCount = esObject.getInteger(MappingConstants.LEVEL_COUNT);
            buildLevelUp(esObject, instance);

            return instance;
        }
		
		/// <summary>
		/// LevelUp, like Respec below, adds no fields and only passes its instance down to
		/// buildConsumable.
		/// </summary>
		private static LevelUp buildLevelUp(EsObject esObject, LevelUp levelUpInstance = null) {
			if(levelUpInstance == null) {
				levelUpInstance = new LevelUp();
			}
			buildConsumable(esObject, levelUpInstance);
			
			return levelUpInstance;
		}
		
		private static Loadout buildLoadout(EsObject esObject, Loadout loadoutInstance = null) {
			if(loadoutInstance == null) {
				loadoutInstance = new Loadout();
			}
			loadoutInstance.HeroUniqueIdentifier = (HeroClass)esObject.getInteger(MappingConstants.HERO_UNIQUE_IDENTIFIER);
			buildGameItem(esObject, loadoutInstance);
			
			return loadoutInstance;
		}
		
		private static Respec buildRespec(EsObject esObject, Respec respecInstance = null) {
			if(respecInstance == null) {
				respecInstance = new Respec();
			}
			buildConsumable(esObject, respecInstance);
			
			return respecInstance;
		}
		
		private static SkillPoint buildSkillPoint(EsObject esObject, SkillPoint skillPointInstance = null) {
			if(skillPointInstance == null) {
				skillPointInstance = new SkillPoint();
			}
			skillPointInstance.SkillPoints = esObject.getInteger(MappingConstants.SKILL_POINTS);
			buildConsumable(esObject, skillPointInstance);
			
			return skillPointInstance;
		}

        /// <summary>
        /// Reads the duration as an integer from "n" and the type as a byte from "o".
        /// </summary>
        private static Subscription buildSubscription(EsObject esObject, Subscription subscriptionInstance = null)
        {
            if (subscriptionInstance == null)
            {
                subscriptionInstance = new Subscription();
            }
            subscriptionInstance.Duration = esObject.getInteger(MappingConstants.DURATION);
            subscriptionInstance.Type = (SubscriptionType)esObject.getByte(MappingConstants.TYPE);
            buildConsumable(esObject, subscriptionInstance);
            return subscriptionInstance;
        }

        /// <summary>
        /// XPAmount is assigned only when "n" is present; otherwise it keeps whatever value the
        /// object already held.
        /// </summary>
        private static XPTransfer buildXPTransfer(EsObject esObject, XPTransfer xptransferInstance = null) {
			if(xptransferInstance == null) {
				xptransferInstance = new XPTransfer();
			}
			if (esObject.variableExists(MappingConstants.XP_TRANSFER_AMOUNT)) {
                xptransferInstance.XPAmount = esObject.getInteger(MappingConstants.XP_TRANSFER_AMOUNT);
			}
			buildConsumable(esObject, xptransferInstance);
			
			return xptransferInstance;
		}

		/// <summary>
		/// Maps a byte from 0..255 onto 0..1 by dividing by 255. For example, 51 gives 0.2 and 255
		/// gives 1.0.
		/// </summary>
		private static float normalizeByteAsFloat(byte value) {
			return (value & 0xff) / 255f;
		}
		
		/// <summary>
		/// Fills weapon stats from the packed byte and short arrays, splits tier, type and category
		/// out of one integer, reads the attachments and skin name, and finally fills the shared
		/// fields.
		/// </summary>
		private static Weapon buildWeapon(EsObject esObject, Weapon weaponInstance = null) {
			if(weaponInstance == null) {
				weaponInstance = new Weapon();
			}
			weaponInstance.AvailableForHeroes = new BigBitMask(esObject.getIntegerArray(MappingConstants.AVAILABLE_FOR_HEROES, null));
            weaponInstance.AvailableBonus = new BigBitMask(esObject.getIntegerArray(MappingConstants.AVAILABLE_BONUS, null));

			
			// When present, the array must hold at least six entries because WEAPON_LEVEL is index
			// 5, or indexing throws. When it is absent, these stats keep their defaults.
			byte[] byteDataFields = esObject.getByteArray(MappingConstants.WEAPON_BYTE_DATA_FIELDS, null);
			if (byteDataFields != null) {
				weaponInstance.Accuracy = normalizeByteAsFloat(byteDataFields[(int)WeaponByteDataFields.ACCURACY]);
				weaponInstance.FireRate = normalizeByteAsFloat(byteDataFields[(int)WeaponByteDataFields.FIRE_RATE]);
				weaponInstance.Level = normalizeByteAsFloat(byteDataFields[(int)WeaponByteDataFields.WEAPON_LEVEL]);
				weaponInstance.Mobility = normalizeByteAsFloat(byteDataFields[(int)WeaponByteDataFields.MOBILITY]);
				weaponInstance.Power = normalizeByteAsFloat(byteDataFields[(int)WeaponByteDataFields.POWER]);
			}
			
			// Masking with 0xffff turns a sign-extended short into 0..65535, so a stored -1
			// becomes 65535. Range is divided by 10, so 250 becomes 25.0. ReloadSpeed is
			// multiplied by 0.001, so 1500 becomes 1.5. The array needs at least four entries.
			short[] shortDataFields = esObject.getShortArray(MappingConstants.WEAPON_SHORT_DATA_FIELDS, null);
			if (shortDataFields != null) {
				weaponInstance.ClipAmmo = shortDataFields[(int)WeaponShortDataFields.CLIP_AMMO] & 0xffff;
				weaponInstance.MaxAmmo = shortDataFields[(int)WeaponShortDataFields.MAX_AMMO] & 0xffff;
				weaponInstance.Range = (shortDataFields[(int)WeaponShortDataFields.RANGE] & 0xffff) / 10f;
				weaponInstance.ReloadSpeed = (shortDataFields[(int)WeaponShortDataFields.RELOAD_SPEED] & 0xffff) * 0.001f;
			}
			
			// Lowest byte is tier, next byte is type, third byte is category; the top byte is
			// ignored. For example, 0x030201 gives Tier 1, Type 2 and Category 3, and an absent
			// key gives 0 for all three.
			int typeCategory = esObject.getInteger(MappingConstants.WEAPON_TIER_TYPE_CATEGORY, 0);
			weaponInstance.Tier = (WeaponTier)(typeCategory & 0xff);
			weaponInstance.Type = (WeaponType)((typeCategory >> 8) & 0xff);
			weaponInstance.Category = (WeaponCategory)((typeCategory >> 16) & 0xff);
			weaponInstance.SingleHanded = esObject.getBoolean(MappingConstants.SINGLE_HANDED, false);
			
			// Only bytes that Enum.IsDefined accepts as WeaponAttachment members are kept. When
			// the array is absent, Attachments is left as it was rather than set to an empty list.
			byte[] attachmentList = esObject.getByteArray(MappingConstants.WEAPON_ATTACHMENT_LIST, null);
			if (attachmentList != null) {
				weaponInstance.Attachments = new List<WeaponAttachment>();
            	for (int i = 0; i < attachmentList.Length; i++) {
					if (System.Enum.IsDefined(typeof(WeaponAttachment), attachmentList[i])){
					 	weaponInstance.Attachments.Add((WeaponAttachment)attachmentList[i]);
					}
            	}
			}

            // Falls back to "default" when no skin name is sent.
            weaponInstance.SkinName = esObject.getString(MappingConstants.SKIN_NAME, "default");
			// Shared fields are filled last.
			buildGameItem(esObject, weaponInstance);
			
			return weaponInstance;
		}
		
		private static XPBoost buildXPBoost(EsObject esObject, XPBoost XPBoostInstance = null) {
			if(XPBoostInstance == null) {
				XPBoostInstance = new XPBoost();
			}	
			buildBoost(esObject, XPBoostInstance);
			return XPBoostInstance;
		}

        /// <summary>
        /// Unpacks lockbox type and currency, the reopen id, the custom-model flag and the drop
        /// chances, then fills the shared fields.
        /// </summary>
        private static LockboxGameItem buildLockbox(EsObject esObject, LockboxGameItem LockboxGameItemInstance = null)
        {
            if (LockboxGameItemInstance == null)
            {
                LockboxGameItemInstance = new LockboxGameItem();
            }

            // The high byte gives Type and the low byte gives CurrencyType. For example, 0x0102
            // gives Type 1 and currency 2, and an absent key gives 0 for both.
            ushort lockboxTypeAndCurrency = (ushort)esObject.getShort(MappingConstants.LOCKBOX_TYPE_AND_CURRENCY, 0);

            string reopenLockboxId = (string)esObject.getString(MappingConstants.LOCKBOX_REOPEN_LOCKBOX_ID, null);

            LockboxGameItemInstance.Type = (LockboxType)((lockboxTypeAndCurrency >> 8) & 0xff);
            LockboxGameItemInstance.CurrencyType = (InGameCurrency)(lockboxTypeAndCurrency & 0xff);
            LockboxGameItemInstance.ReopenId = reopenLockboxId;

            // Only sets the flag to true when the key exists, whatever its value; it is never set
            // to false here.
            if (esObject.variableExists(MappingConstants.LOCKBOX_HAS_CUSTOM_MODEL))
            {
                LockboxGameItemInstance.HasCustomModel = true;
            }

            string[] dropChanceModels = esObject.getStringArray(MappingConstants.LOCKBOX_DROP_CHANCE_MODEL, null);
            int[] dropChanceData = esObject.getIntegerArray(MappingConstants.LOCKBOX_DROP_CHANCE_DATA, null);

            // Drop chances are built only when both arrays are present and have equal length.
            // Otherwise an error is logged and DropChances is left unset, but the shared fields
            // are still filled.
            if (dropChanceModels != null && dropChanceData != null && dropChanceModels.Length == dropChanceData.Length)
            {
                List<DropChance> dropChances = new List<DropChance>();
                {
                    for (int i = 0; i < dropChanceModels.Length; i++)
                    {
                        DropChance drop = new DropChance();

                        drop.Model = dropChanceModels[i];

                        // Top byte non-zero means permanent; then rarity, prize type and quality
                        // take one byte each. For example, 0x01030204 gives IsPermanent true,
                        // Rarity 3, PrizeType 2 and Quality 4.
                        int tmp = dropChanceData[i];

                        drop.IsPermanent = ((tmp >> 24) & 0xff) == 0 ? false : true;
                        drop.Rarity = (DropRarity)((tmp >> 16) & 0xff);
                        drop.PrizeType = (LockboxPrizeType)((tmp >> 8) & 0xff);
                        drop.Quality = (ItemQuality)(tmp & 0xff);

                        dropChances.Add(drop);
                    }
                }
                // Highest rarity comes first, then highest quality, then permanent drops before
                // non-permanent ones, since true sorts above false. LINQ ordering is stable, so
                // fully equal drops keep their array order.
                LockboxGameItemInstance.DropChances =
                    dropChances
                        .OrderByDescending(drop => drop.Rarity)
                        .ThenByDescending(drop => drop.Quality)
                        .ThenByDescending(drop => drop.IsPermanent)
                        .ToList();
            }
            else
            {
                Debug.LogError("Lockbox has no drop model!" + esObject.getString("c"));
            }

            buildGameItem(esObject, LockboxGameItemInstance);

            return LockboxGameItemInstance;
        }

        /// <summary>
        /// Fills ItemBundle with a map from item id to quantity, built from the nested objects
        /// under "n", then fills the shared fields.
        /// </summary>
        private static BetterBundle buildBetterBundle(EsObject esObject, BetterBundle betterBundle = null)
        {
            if (betterBundle == null)
            {
                betterBundle = new BetterBundle();
            }

            Dictionary<string, int> bundleItems = new Dictionary<string, int>();
            bundleItems = buildBetterBundleItems(esObject.getEsObjectArray(MappingConstants.BETTER_BUNDLE_ITEMS));
            betterBundle.ItemBundle = bundleItems;

            buildGameItem(esObject, betterBundle);

            return betterBundle;
        }

        /// <summary>
        /// Each nested object gives one id under "a" and one quantity under "b". Dictionary.Add
        /// throws ArgumentException if two entries share an id, and the array itself must not be
        /// null.
        /// </summary>
        private static Dictionary<string, int> buildBetterBundleItems(EsObject[] esObjectArray)
        {
            Dictionary<string, int> betterBundleItems = new Dictionary<string, int>();
            
            for (int i = 0; i < esObjectArray.Length; ++i)
            {
                string bundleItemId = esObjectArray[i].getString(MappingConstants.BETTER_BUNDLE_BUNDLE_ITEM_ID);
                int bundleItemQuantity = esObjectArray[i].getInteger(MappingConstants.BETTER_BUNDLE_BUNDLE_ITEM_QUANTITY);

                betterBundleItems.Add(bundleItemId, bundleItemQuantity);
            }

            return betterBundleItems;
        }

        /// <summary>
        /// Takes no instance parameter, so it always creates a new gate. It reads the required item
        /// name and quality, adds hero-count requirements, then fills the level-gate and shared
        /// fields.
        /// </summary>
        private static WeaponShopGate buildWeaponShopGate(EsObject esObject)
        {
            WeaponShopGate gate = new WeaponShopGate();

            gate.RequiredItemName = esObject.getString(MappingConstants.WEAPON_SHOP_GATE_REQUIRED_ITEM_NAME, null);
            gate.GateForQuality = (ItemQuality) esObject.getByte(MappingConstants.WEAPON_SHOP_GATE_QUALITY, (byte) 0);

            // Each short gives the first constructor argument from the bits above its low byte,
            // using an arithmetic shift, and the second from the low byte. For example, 0x0203
            // gives (2, 3). An absent array adds no requirements.
            short[] heroClassesCount = esObject.getShortArray(MappingConstants.WEAPON_SHOP_GATE_CLASSES, null); 
            if (heroClassesCount != null)
            {
                for (int i = 0; i < heroClassesCount.Length; i++)
                {
                    gate.AddRequirement(new HeroCountRequirement(heroClassesCount[i] >> 8, heroClassesCount[i] & 0xff));
                }   
            }

            buildUnlockableLevelGate(esObject, gate);

            return gate;
        }

        /// <summary>
        /// Adds no fields; it only fills the shared ones on either a fresh gate or a WeaponShopGate
        /// passed in.
        /// </summary>
        private static UnlockableLevelGate buildUnlockableLevelGate(EsObject esObject, UnlockableLevelGate unlockableLevelGateInstance = null)
        {
            if (unlockableLevelGateInstance == null)
            {
                unlockableLevelGateInstance = new UnlockableLevelGate();
            }
            buildGameItem(esObject, unlockableLevelGateInstance);

            return unlockableLevelGateInstance;
        }
		
		/// <summary>
		/// Builds a node from each object in the array under "a", adds every non-null node to the
		/// tree, and then reorders the tree's node list.
		/// </summary>
		private static HeroSkillTree buildSkillTree(EsObject esObject) {
			HeroSkillTree newSkillTree = new HeroSkillTree();
			
			EsObject[] skillNodesAsEsObjects = esObject.getEsObjectArray(MappingConstants.SKILL_NODES);
			for (int i = 0; i < skillNodesAsEsObjects.Length; i++) {
				HeroSkillNode newSkillNode = buildSkillNode(skillNodesAsEsObjects[i], newSkillTree);
				if (newSkillNode != null) {
					newSkillTree.addSkillNode(newSkillNode);
				}
			}
			createOrderedSkillTree(newSkillTree);
			
			return newSkillTree;
		}
		
		/// <summary>
		/// ParentNodes is assigned only when "d" is present; otherwise the node keeps its own
		/// default.
		/// </summary>
		private static HeroSkillNode buildSkillNode(EsObject esObject, HeroSkillTree heroSkillTreeInstance) {
			HeroSkillNode newSkillNode = new HeroSkillNode();
			
			newSkillNode.SkillId = (HeroSkill)esObject.getInteger(MappingConstants.SKILL_ID);
			newSkillNode.TreeId = esObject.getInteger(MappingConstants.TREE_ID);
			newSkillNode.Depth = esObject.getInteger(MappingConstants.DEPTH);
			newSkillNode.InTreePosition = esObject.getInteger(MappingConstants.IN_TREE_POSITION);
			if (esObject.variableExists(MappingConstants.PARENT_NODES)) {
				newSkillNode.ParentNodes = com.branevia.platform.utils.ConversionUtil.CreateListFromArray<HeroSkill>(esObject.getIntegerArray(MappingConstants.PARENT_NODES));
			}
			
			return newSkillNode;
		}

        /// <summary>
        /// Insertion sort by Depth ascending, then TreeId ascending. Each node goes before the
        /// first entry with a greater Depth, or the same Depth and a TreeId at least its own, so a
        /// later node with equal keys lands ahead of earlier ones. Tracing (depth, tree) inputs
        /// (1,2), (0,5), (1,2)' gives [(1,2)], then [(0,5),(1,2)], then [(0,5),(1,2)',(1,2)].
        /// </summary>
        private static void createOrderedSkillTree(HeroSkillTree skillTree) {
            List<HeroSkillNode> orderedSkillTree = new List<HeroSkillNode>();

            bool nodeInserted = false;

            foreach (HeroSkillNode newNode in skillTree.SkillNodes) {

                nodeInserted = false;

                for (int i = 0; i < orderedSkillTree.Count; i++) {
                    if (newNode.Depth < orderedSkillTree[i].Depth) {
                        nodeInserted = true;
                    }
                    else if (newNode.Depth == orderedSkillTree[i].Depth && newNode.TreeId <= orderedSkillTree[i].TreeId) {
                        nodeInserted = true;
                    }

                    if (nodeInserted) {
                        orderedSkillTree.Insert(i, newNode);
                        break;
                    }
                }

                // A node that no entry outranks belongs at the end.
                if (!nodeInserted) {
                    orderedSkillTree.Add(newNode);
                }
            }
            // Replaces the tree's list, so after this call SkillNodes is in sorted order rather
            // than the order the nodes were added.
            skillTree.SkillNodes = orderedSkillTree;
        }

	}
}
