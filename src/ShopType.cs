/// <summary>
/// Shop sections: weapons, boosts, heroes, bundles, lockboxes and skins, or None.
/// </summary>
public enum ShopType
{
	None,
	Weapons,
	Boosts,
	Heroes,
	Bundles,
	Lockboxes,
	Skins
}
