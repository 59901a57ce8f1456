/*
 * Fills a four-slot spawn loadout display (primary, secondary, explosive, melee) and its tier
 * warnings. SetLoadout gives each slot component its weapon and key binding, and SetTierWarning
 * turns on the shared warning label when any slot is flagged.
 */
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using UnityEngine;

public class SpawnArsenalPanel : MonoBehaviour
{
	[SerializeField] private SpawnArsenalWeaponComponent m_primaryWeapon;
	[SerializeField] private SpawnArsenalWeaponComponent m_secondaryWeapon;
	[SerializeField] private SpawnArsenalWeaponComponent m_explosive;
	[SerializeField] private SpawnArsenalWeaponComponent m_meleeWeapon;
	[SerializeField] private UILabel m_lblTierWarning;
	
	public void SetLoadout( PlayerLoadout p_loadout,
		KeyCode p_primaryWeaponKey, KeyCode p_secondaryWeaponKey, KeyCode p_grenadeKey, KeyCode p_knifeKey )
	{
		// A null loadout leaves every slot showing what it had before. Each slot's BaseGameItem is
		// cast to Weapon before it is passed on.
		if( p_loadout != null )
		{
			m_primaryWeapon.SetWeapon( (Weapon)p_loadout.PrimaryWeapon.BaseGameItem, p_primaryWeaponKey );
			m_secondaryWeapon.SetWeapon( (Weapon)p_loadout.SecondaryWeapon.BaseGameItem, p_secondaryWeaponKey );
			m_explosive.SetWeapon( (Weapon)p_loadout.Explosive.BaseGameItem, p_grenadeKey );
			m_meleeWeapon.SetWeapon( (Weapon)p_loadout.MeleeWeapon.BaseGameItem, p_knifeKey );
		}
	}
	
	public void SetTierWarning( bool p_primary, bool p_secondary, bool p_explosive, bool p_melee )
	{
		// The shared label is optional, but the per-slot flags are still forwarded to all four
		// components either way.
		if( m_lblTierWarning != null )
		{
			// Any single true flag is enough to show the shared label, for example only the melee
			// slot being flagged.
			m_lblTierWarning.gameObject.SetActive( p_primary || p_secondary || p_explosive || p_melee );
		}
		m_primaryWeapon.SetTierWarning(p_primary);
		m_secondaryWeapon.SetTierWarning(p_secondary);
		m_explosive.SetTierWarning(p_explosive);
		m_meleeWeapon.SetTierWarning(p_melee);
	}
}
