/*
 * Static queries over the player's inventory in PlayerItemContainer, mostly about heroes:
 * ownership, rental state, levels and level brackets. Three predicates define status and the other
 * queries build on them. Owned means purchased or never expiring, and heroes also qualify through
 * their IsOwned flag. Rented means not owned but expiring after the server clock's time, and
 * owned-or-rented accepts either. The level and bracket checks differ in which predicate they
 * apply, so some count rented heroes and some do not.
 */
using com.branevia;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.boost;
using System.Collections.Generic;
using com.branevia.ballistic.model.settings;

public class PlayerItemUtils
{
	
	public PlayerItemUtils ()
	{
	}	
	
	/// <summary>
	/// Heroes count as owned when purchased or flagged owned; other items count when purchased or
	/// when they carry no expiry date (zero or less).
	/// </summary>
	public static bool IsItemOwned (PlayerItem p_item)
	{
		if (p_item is PlayerHero)
			return p_item.Purchased || p_item.IsOwned;
			
		return p_item.Purchased || !(p_item.ExpireDate > 0);
	}
	
	public static bool IsItemRented(PlayerItem p_item)
	{
		return !IsItemOwned(p_item) && p_item.ExpireDate > NetworkManager.networkManager.clock.ServerTime;
	}
	
	public static bool IsItemOwnedOrRented (PlayerItem p_item)
	{
		// Checks expiry directly rather than through IsItemOwned, so a hero's IsOwned flag alone
		// does not qualify it.
		return p_item.Purchased || p_item.ExpireDate <= 0 || 
				p_item.ExpireDate > NetworkManager.networkManager.clock.ServerTime;
	}
	
	public static ItemQuality GetHighestPermanentWeaponQuality ()
	{
		System.Collections.Generic.List<com.branevia.ballistic.model.item.player.PlayerWeapon> weapons = PlayerItemContainer.Instance.GetPlayerItemsByType<com.branevia.ballistic.model.item.player.PlayerWeapon>();
		// Starts at Starter, so Starter is returned when no weapon is owned; the comparison
		// follows the enum's numeric order.
		ItemQuality highQuality = ItemQuality.Starter;
		for (int i = 0; i < weapons.Count; i++)
		{
			if (!IsItemOwned(weapons[i]))
				continue;
			
			if (weapons[i].BaseGameItem.Quality > highQuality)
				highQuality = weapons[i].BaseGameItem.Quality;
		}
		
		return highQuality;
	}
	
	public static bool HasAnyHeroForWeapon (Weapon weapon)
	{
		System.Collections.Generic.List<HeroClass> heroes = weapon.GetHeroes ();
		for (int i = 0; i < heroes.Count; i++)
		{
			if (HasHero (heroes[i]))
				return true;
		}
		
		return false;
	}
	
	public static bool HasHero (HeroClass p_hero)
	{
		System.Collections.Generic.List<com.branevia.ballistic.model.item.player.PlayerHero> heroes = PlayerItemContainer.Instance.GetPlayerItemsByType<com.branevia.ballistic.model.item.player.PlayerHero>();
		if (heroes != null)
		{
			for (int i = 0; i < heroes.Count; i++)
			{
				// Only the first entry for the hero class is considered, and its ownership decides
				// the result.
				if ((heroes[i].BaseGameItem as com.branevia.ballistic.model.item.game.hero.Hero).UniqueIdentifier == p_hero)
					return IsItemOwned(heroes[i]);
			}
		}
		
		return false;
	}
	
	public static PlayerHero GetPlayerHero (HeroClass p_hero)
	{
		List<PlayerHero> heroes = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();
		for (int i = 0; i < heroes.Count; i++)
		{
			if ((heroes[i].BaseGameItem as com.branevia.ballistic.model.item.game.hero.Hero).UniqueIdentifier == p_hero)
				return heroes[i];
		}
		
		return null;
	}
	
	public static bool HasHeroAtLevel (HeroClass p_class, int p_level)
	{
		PlayerHero hero = GetPlayerHero(p_class);
		// Only requires the hero entry to exist at the level; ownership and rental are not checked
		// here.
		return (hero != null && hero.Level >= p_level);
	}
	
	public static bool HasAnyHeroAtLevel (int p_level)
	{
		List<PlayerHero> heroes = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();
		for (int i = 0; i < heroes.Count; i++)
		{
			// Rented heroes count here, unlike GetHighestLevelAmongHeroes, which takes only owned
			// ones.
			if (!IsItemOwnedOrRented(heroes[i]))
				continue;
			
			if (heroes[i].Level >= p_level)
				return true;
		}
		
		return false;
	}
	
	public static List<HeroClass> GetOwnedOrRentedHeroClasses ()
	{
		List<HeroClass> oRHeroesClasses = new List<HeroClass>();
		
		// Classes come out in the same order in which GetOwnedOrRentedHeroes returns the heroes.
		List<PlayerHero> oRPlayerHeroes = PlayerItemUtils.GetOwnedOrRentedHeroes();
		
		foreach (PlayerHero player_hero in oRPlayerHeroes)
		{
			oRHeroesClasses.Add((player_hero.BaseGameItem as com.branevia.ballistic.model.item.game.hero.Hero).UniqueIdentifier);
		}
		
		return oRHeroesClasses;
	}
	
	public static List<PlayerHero> GetOwnedOrRentedHeroes()
	{
		List<PlayerHero> oRHeroes = new List<PlayerHero>();
		
		List<PlayerHero> heroes = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();
		
		foreach (PlayerHero hero in heroes)
		{
			if (IsItemOwnedOrRented(hero))
				oRHeroes.Add(hero);
		}
			
		return oRHeroes;
	}
	
	public static int GetHighestLevelAmongHeroes ()
	{
		List<PlayerHero> heroes = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();
		// Returns 0 when no hero is owned.
		int highest = 0;
		for (int i = 0; i < heroes.Count; i++)
		{
			if (IsItemOwned(heroes[i]) && heroes[i].Level > highest)
				highest = heroes[i].Level;
		}
		
		return highest;
	}
	
	public static bool HasHeroesAtBracket (int p_bracket)
	{
		// Brackets come from the first LevelBracketSettings entry.
		LevelBracketSettings levelBrSettings = SettingsContainer.Instance.GetSettingsOfType<LevelBracketSettings>() [0];
		List<PlayerHero> heroes = PlayerItemUtils.GetOwnedOrRentedHeroes();
		
		for (int i = 0; i < heroes.Count; i++)
		{
			if (levelBrSettings.GetBracketForLevel(heroes[i].Level) == p_bracket)
				return true;
		}
		
		return false;
	}
	
	public static List<PlayerHero> GetHeroesForBracket (int p_bracket)
	{
		List<PlayerHero> heroes = PlayerItemUtils.GetOwnedOrRentedHeroes();
		// Players flagged as noob get every owned or rented hero, whatever the bracket.
		if (UserProfile.Instance.IsNoob)
			return heroes;
		
		LevelBracketSettings levelBrSettings = SettingsContainer.Instance.GetSettingsOfType<LevelBracketSettings>()[0];
		List<PlayerHero> playerHeroes = new List<PlayerHero>();
		for (int i = 0; i < heroes.Count; i++)
		{
			if (levelBrSettings.GetBracketForLevel(heroes[i].Level) == p_bracket)
				playerHeroes.Add(heroes[i]); 
		}
		
		return playerHeroes;
	}
}
