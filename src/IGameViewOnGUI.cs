/// <summary>
/// Single callback for GUI drawing in the game view.
/// </summary>
public interface IGameViewOnGUI
{
	void OnGameViewGUI();
}
