using Electrotank.Electroserver5.Api;

/// <summary>
/// Built from the whole payload rather than a nested "r" object.
/// </summary>
public class RoomDetailsUpdateFailedEvent
{
	/// <summary>
	/// The updated room details.
	/// </summary>
	public RoomInfo roomInfo;
	
	public RoomDetailsUpdateFailedEvent(EsObject p_data)
	{
		roomInfo = new RoomInfo(p_data);
	}
}
