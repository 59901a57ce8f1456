/// <summary>
/// Component bound to an ExpiredItemsModal view, with a switch that turns its background on or off.
/// </summary>
public interface IExpiredComponent
{
	void SetView(ExpiredItemsModal p_view);

	void EnableBackGround(bool p_value);
}
