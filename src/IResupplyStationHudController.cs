/// <summary>
/// Shows and hides the resupply station HUD.
/// </summary>
public interface IResupplyStationHudController
{
	void ShowResupplyStationHud();

	void HideResupplyStationHud();
}
