/// <summary>
/// Network component with a single Enable call.
/// </summary>
public interface INetworkComponent
{
	void Enable();
}
