/// <summary>
/// Item categories, from arms and body through helmet, glasses, package and backpack.
/// </summary>
public enum ItemCategory
{
	ARMS,
	BODY,
	HEAD,
	KNEECAP,
	BOOTS,
	HELMET,
	GLASSES,
	PACKAGE,
	BACKPACK
}
