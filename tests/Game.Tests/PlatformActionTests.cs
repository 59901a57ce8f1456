using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using com.branevia.platform.model.response;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using Xunit;

/// <summary>
/// The platform actions over ES: PlatformManager's requests through NetworkGameServerController to the game server
/// stand-in (plugin "U"), its replies into PlatformManager's events, the profile and the inventory; then the rules the
/// actions rest on: wallet, loadouts, skills, skins and vanity items, lockboxes, nickname, prefs and region, rankings.
/// The player logs in fresh (the stand-in's new player: 1000 credits, 50 platinum, 40 lockbox currency, the vanguard
/// hero "hero-1" with "loadout-1" of "weapon-1" to "weapon-4").
/// </summary>
public class PlatformActionTests
{
	#region Purchases
	[Fact]
	public void ACreditPurchaseIsChargedByTheServerAndTheProfileAndItemsFollow()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			// Nullable so that an event that never fired stays null rather than reading as false.
			bool? l_success = null;
			string l_purchased = null;
			PlatformManager.Instance.onItemPurchase += (p_success, p_item) => { l_success = p_success; l_purchased = p_item; };

			PlatformManager.Instance.PurchaseItem("ar_elite", InGameCurrency.Credits);

			// The reply raises the event and asks for the user info, which brings the items, then the profile.
			Assert.True(l_session.Await(() => Credits() == 200), "the wallet was not updated");
			// The await above only proves the wallet changed; by then the purchase event has also
			// been raised.
			Assert.True(l_success.Value);
			Assert.Equal("ar_elite", l_purchased);
			// ServerItemOf maps the game item id to the server's player item id, the key under
			// which the client container holds the item.
			PlayerWeapon l_weapon = (PlayerWeapon)PlayerItemContainer.Instance.GetPlayerItem(ServerItemOf(l_session, "ar_elite"));
			Assert.True(l_weapon.Purchased);
			Assert.Equal("ar_elite", l_weapon.BaseGameItem.ItemId);
			// 1000 − 800 = 200 credits; platinum 50 and lockbox currency 40 stay untouched.
			Assert.Equal(new long[] { 200, 50, 40 }, l_session.ServerProfile.getLongArray("u"));
		}
	}

	[Fact]
	public void APurchaseTheWalletCannotPayIsRefusedAndRealMoneyGoesToTheUnpaidPaywall()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			List<bool> l_results = new List<bool>();
			PlatformManager.Instance.onItemPurchase += (p_success, p_item) => l_results.Add(p_success);

			// The server's wallet holds less than the client last heard: the server refuses, nothing is taken.
			l_session.ServerProfile.setLongArray("u", new long[] { 100, 50, 40 });
			// The client still believes it has 1000 credits, so the request goes out; the server
			// sees 100 < 800 and refuses.
			PlatformManager.Instance.PurchaseItem("ar_elite", InGameCurrency.Credits);
			Assert.True(l_session.Await(() => l_results.Count == 1));
			Assert.False(l_results[0]);
			Assert.Equal(new long[] { 100, 50, 40 }, l_session.ServerProfile.getLongArray("u"));
			Assert.Null(ServerItemOf(l_session, "ar_elite"));

			// Platinum the client lacks: no purchase goes out, the page's paywall opens and pays nothing.
			int l_requests = l_session.Server.PluginRequests.Count;
			PlatformManager.Instance.PurchaseItem("marksman", InGameCurrency.Platinum);
			// The second false is already there without any await: lacking platinum, the client
			// refuses locally.
			Assert.Equal(new bool[] { false, false }, l_results.ToArray());
			Assert.Equal("RG.openPaywall", PlatformLaunch.Page.Calls[PlatformLaunch.Page.Calls.Count - 1].Function);
			// A few frames let the paywall telemetry request reach the server.
			Host.Step(5);
			// Copies the server's request list, keeps the range added since l_requests, then
			// filters to the platform plugin "U".
			List<PluginRequest> l_platformRequests = new List<PluginRequest>(l_session.Server.PluginRequests).GetRange(l_requests, l_session.Server.PluginRequests.Count - l_requests).FindAll(p_request => p_request.PluginName == "U");
			// Exactly one platform request went out, and it is the paywall telemetry, not a
			// purchase.
			Assert.Equal((byte)PlatformManager.Action.OpenPaywallTelemetry, Assert.Single(l_platformRequests).Parameters.getByte("a"));
			// Platinum stays at the starting 50.
			Assert.Equal(50, UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.Platinum));
			Assert.Null(ServerItemOf(l_session, "marksman"));
		}
	}
	#endregion

	#region Loadouts, skills, skins
	[Fact]
	public void ALoadoutChangeIsKeptAndResyncedAndAWeaponOfAnotherSlotIsRefused()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			List<bool> l_results = new List<bool>();
			PlatformManager.Instance.onLoadoutUpdate += l_results.Add;
			PlatformManager.Instance.PurchaseItem("ar_elite", InGameCurrency.Credits);
			// The weapon must be owned on the server before a loadout can hold it, so both the
			// item and the 200 credits are awaited.
			Assert.True(l_session.Await(() => ServerItemOf(l_session, "ar_elite") != null && Credits() == 200));
			string l_elite = ServerItemOf(l_session, "ar_elite");

			// Only the primary weapon and the name are given in the update.
			PlatformManager.Instance.UpdateLoadout("loadout-1", new PlayerLoadout { PrimaryWeaponId = l_elite, Name = "Rush" });
			PlayerLoadout l_loadout = (PlayerLoadout)PlayerItemContainer.Instance.GetPlayerItem("loadout-1");
			// l_loadout was fetched before the reply, so this await relies on the container's
			// object being updated in place.
			Assert.True(l_session.Await(() => l_loadout.PrimaryWeaponId == l_elite), "the loadout was not resynced");
			Assert.Equal(new bool[] { true }, l_results.ToArray());
			Assert.Equal("Rush", l_loadout.Name);
			// PrimaryWeapon resolves to the container's own item object, not to a copy.
			Assert.Same(PlayerItemContainer.Instance.GetPlayerItem(l_elite), l_loadout.PrimaryWeapon);

			// A sidearm in the primary slot: refused, the loadout stays.
			PlatformManager.Instance.UpdateLoadout("loadout-1", new PlayerLoadout { PrimaryWeaponId = "weapon-2" });
			// A refused update still raises onLoadoutUpdate, with false.
			Assert.True(l_session.Await(() => l_results.Count == 2));
			Assert.False(l_results[1]);
			// The server's loadout record still holds the elite weapon's id under "n".
			Assert.Equal(l_elite, ServerItem(l_session, "loadout-1").getString("n"));
		}
	}

	[Fact]
	public void SkillsCostTheHerosPointsALevelUpBringsMoreAndARespecClearsThem()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			List<bool> l_selected = new List<bool>();
			List<string> l_consumed = new List<string>();
			PlatformManager.Instance.onSkillSelect += l_selected.Add;
			PlatformManager.Instance.onItemConsumed += (p_success, p_item) => l_consumed.Add(p_success ? p_item : null);
			PlayerLoadout l_loadout = (PlayerLoadout)PlayerItemContainer.Instance.GetPlayerItem("loadout-1");
			PlayerHero l_hero = (PlayerHero)PlayerItemContainer.Instance.GetPlayerItem("hero-1");

			// A level 1 hero has one point: the first root skill takes it, the other root is refused.
			PlatformManager.Instance.SelectSkill("loadout-1", HeroSkill.FastHands);
			PlatformManager.Instance.SelectSkill("loadout-1", HeroSkill.FearlessAdvance);
			// Both requests go out before the await; the results come back in the order they were
			// sent.
			Assert.True(l_session.Await(() => l_selected.Count == 2 && l_loadout.SkillCount == 1));
			Assert.Equal(new bool[] { true, false }, l_selected.ToArray());

			// The level-up costs platinum (50 → 45) and is reported as the consumed item
			// "levelup".
			PlatformManager.Instance.PurchaseLevelUp("hero-1", "levelup", InGameCurrency.Platinum);
			Assert.True(l_session.Await(() => l_hero.Level == 2));
			Assert.Equal(new string[] { "levelup" }, l_consumed.ToArray());
			Assert.Equal(45, UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.Platinum));
			// Level 2 brings a second point, so the skill refused earlier is now taken.
			PlatformManager.Instance.SelectSkill("loadout-1", HeroSkill.FearlessAdvance);
			Assert.True(l_session.Await(() => l_loadout.SkillCount == 2));
			Assert.Equal(2, l_loadout.UsedSkillPoints);

			// The respec is paid in credits, 1000 → 900, and frees both points.
			PlatformManager.Instance.PurchaseRespecSkills("loadout-1", "respec", InGameCurrency.Credits);
			Assert.True(l_session.Await(() => l_loadout.SkillCount == 0));
			Assert.Equal(0, l_loadout.UsedSkillPoints);
			Assert.Equal(900, Credits());
		}
	}

	[Fact]
	public void TheHerosOwnSkinsAndVanityItemsAreWornAndTakenOff()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			List<bool> l_skins = new List<bool>();
			List<bool> l_vanity = new List<bool>();
			PlatformManager.Instance.onEquipSkin += l_skins.Add;
			PlatformManager.Instance.onVanityItemsChanged += l_vanity.Add;
			PlatformManager.Instance.PurchaseItem("vanguard_urban", InGameCurrency.Credits);
			PlatformManager.Instance.PurchaseItem("vanguard_helmet", InGameCurrency.Credits);
			// The skin and the helmet together cost 1000 − 500 = 500 credits; their separate
			// prices are not checked.
			Assert.True(l_session.Await(() => Credits() == 500));
			string l_skin = ServerItemOf(l_session, "vanguard_urban");
			string l_helmet = ServerItemOf(l_session, "vanguard_helmet");
			PlayerHero l_hero = (PlayerHero)PlayerItemContainer.Instance.GetPlayerItem("hero-1");

			PlatformManager.Instance.EquipSkin("hero-1", l_skin);
			PlatformManager.Instance.EquipVanityItem("hero-1", l_helmet);
			// Both equips are awaited, since their replies can arrive in either order.
			Assert.True(l_session.Await(() => l_hero.EquippedVanityItems.Count == 1 && l_hero.EquippedSkinId == l_skin));
			Assert.Same(PlayerItemContainer.Instance.GetPlayerItem(l_skin), l_hero.EquippedSkin);
			// Worn vanity items are keyed by location; the helmet takes Head.
			Assert.Equal(l_helmet, l_hero.EquippedVanityItems[VanityLocation.Head]);

			PlatformManager.Instance.UnequipVanityItem("hero-1", l_helmet);
			// Taking the helmet off raises onVanityItemsChanged again, which gives the second true
			// in l_vanity below.
			Assert.True(l_session.Await(() => l_hero.EquippedVanityItems.Count == 0));
			// A weapon is no skin.
			PlatformManager.Instance.EquipSkin("hero-1", "weapon-1");
			Assert.True(l_session.Await(() => l_skins.Count == 2));
			// The true is the skin equip and the false the weapon.
			Assert.Equal(new bool[] { true, false }, l_skins.ToArray());
			Assert.Equal(new bool[] { true, true }, l_vanity.ToArray());
		}
	}
	#endregion

	#region Nickname, prefs, region, rankings
	[Fact]
	public void NicknamesAreRefusedWhenEmptyTakenOrAgainstTheRule()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			List<bool> l_results = new List<bool>();
			PlatformManager.Instance.onNicknameChanged += l_results.Add;

			PlatformManager.Instance.ChangeNickname(string.Empty);
			PlatformManager.Instance.ChangeNickname("bravo");
			PlatformManager.Instance.ChangeNickname("7even");
			PlatformManager.Instance.ChangeNickname("Rookie");
			// Four requests in order; only the last name is accepted.
			Assert.True(l_session.Await(() => l_results.Count == 4));

			Assert.Equal(new bool[] { false, false, false, true }, l_results.ToArray());
			Assert.Equal("Rookie", UserProfile.Instance.ScreenName);
			// The server profile keeps the screen name under "f".
			Assert.Equal("Rookie", l_session.ServerProfile.getString("f"));
		}
	}

	[Fact]
	public void PersistentPrefsAndTheRegionAreKeptAndComeBackWithTheProfile()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			List<RegionChangeResponse> l_regions = new List<RegionChangeResponse>();
			PlatformManager.Instance.onRegionChange += l_regions.Add;

			PlatformManager.Instance.SavePlayerPrefs("AQAAAAFhAWI=");
			// The prefs string is stored as given; asking for the user info brings it back inside
			// the profile.
			PlatformManager.Instance.UpdateUserInfo();
			Assert.True(l_session.Await(() => UserProfile.Instance.UserData.Preferences.ClientPrefs == "AQAAAAFhAWI="));

			PlatformManager.Instance.ChangeRegion("eu", false);
			PlatformManager.Instance.ChangeRegion("mars", false);
			// Both region answers are awaited; the refused "mars" leaves "eu" in place on client
			// and server alike.
			Assert.True(l_session.Await(() => l_regions.Count == 2));
			Assert.True(l_regions[0].Success);
			Assert.False(l_regions[1].Success);
			Assert.Equal("eu", UserProfile.Instance.UserData.PreferredRegion);
			// The server profile keeps the preferred region under "p".
			Assert.Equal("eu", l_session.ServerProfile.getString("p"));
		}
	}

	[Fact]
	public void RankingsListThePlayersByRatingAroundThePlayerOrFromAnOffset()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			LeaderboardRankingsResponse l_nearby = null;
			List<LeaderboardRankingsResponse> l_top = new List<LeaderboardRankingsResponse>();
			PlatformManager.Instance.onNearbyRankingsResponse += p_response => l_nearby = p_response;
			PlatformManager.Instance.onRankingsResponse += l_top.Add;

			PlatformManager.Instance.RequestNearbyRankings();
			PlatformManager.Instance.RequestTopRankings(0);
			PlatformManager.Instance.RequestTopRankings(3);
			// onRankingsResponse fires once per top-rankings request, in the order they were sent.
			Assert.True(l_session.Await(() => l_nearby != null && l_top.Count == 2));

			// Bravo 1800, Charlie 1400, the new player 1000, Delta 900, Echo 600.
			LeaderboardsRankingEntry l_mine = l_nearby.RankingEntries.Find(p_entry => p_entry.PlayerName == UserProfile.Instance.ScreenName);
			// With two players rated above it, the new player ranks 3rd at 1000.
			Assert.Equal(3, l_mine.Rank);
			Assert.Equal(1000, l_mine.Rating);
			Assert.Equal("Bravo", l_top[0].RankingEntries[0].PlayerName);
			Assert.Equal(1, l_top[0].RankingEntries[0].Rank);
			// Offset 3 skips the top three, leaving Delta and Echo; ranks stay overall, so Delta
			// is 4th.
			Assert.Equal(new string[] { "Delta", "Echo" }, l_top[1].RankingEntries.ConvertAll(p_entry => p_entry.PlayerName).ToArray());
			Assert.Equal(4, l_top[1].RankingEntries[0].Rank);
		}
	}
	#endregion

	#region Helpers
	private static long Credits()
	{
		return UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.Credits);
	}

	/// <summary>The id of the player's (last) item of that game item on the server, null when none.</summary>
	private static string ServerItemOf(GameServerSession p_session, string p_gameItemId)
	{
		// FindLast picks the newest record when several share the game item id in "e"; "b" is the
		// player item's id.
		EsObject l_item = p_session.Server.PlayerItems(PlatformLaunch.PlayerGukey).FindLast(p_item => p_item.getString("e") == p_gameItemId);
		return l_item == null ? null : l_item.getString("b");
	}

	private static EsObject ServerItem(GameServerSession p_session, string p_itemId)
	{
		// Matches on the player item id "b"; List.Find gives null when there is no match.
		return p_session.Server.PlayerItems(PlatformLaunch.PlayerGukey).Find(p_item => p_item.getString("b") == p_itemId);
	}
	#endregion
}
