/// <summary>
/// Bracket list that can be shown and can handle a hero level-up by hero name.
/// </summary>
public interface IBracketList
{
	void HandleLevelUp(string p_heroName);

	void Show();
}
