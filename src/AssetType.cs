/// <summary>
/// Asset kinds: weapons, maps, soldiers, perks, cosmetics and system assets.
/// </summary>
public enum AssetType
{
	WEAPON,
	MAP,
	SOLDIER,
	PERK,
	COSMETIC,
	SYSTEM
}
