/// <summary>
/// Which data set a modifier targets: aim, shoot, animation or reload.
/// </summary>
public enum DataModifierType
{
	aimData,
	shootData,
	animationData,
	reloadData
}
