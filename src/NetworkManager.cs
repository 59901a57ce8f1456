using UnityEngine;

/// <summary>
/// The one entry to the network: holds the controllers of the game server connection, the game
/// plugin, the room, the party, the clock and the statistics. It finds them on its own GameObject
/// or adds them there, switches each on (INetworkComponent.Enable) and survives level loads.
/// </summary>
public class NetworkManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, before the controllers are made, since their Awake reads it.
	/// </summary>
	public static NetworkManager networkManager;

	#region Controllers
	public NetworkGameServerController serverController { get; private set; }
	public NetworkGameController gameController { get; private set; }
	public NetworkRoomController roomController { get; private set; }
	public NetworkPartyController partyController { get; private set; }
	/// <summary>
	/// The server controller's clock (NetworkBaseServer.InitializeClock adds it).
	/// </summary>
	public NetworkClock clock { get; private set; }
	public NetworkStats networkStats { get; private set; }
	#endregion

	private void Awake()
	{
		networkManager = this;
		DontDestroyOnLoad(gameObject);

		// The server controller comes first: the room controller reads it in its Awake.
		serverController = FindOrAdd<NetworkGameServerController>();
		gameController = FindOrAdd<NetworkGameController>();
		roomController = FindOrAdd<NetworkRoomController>();
		partyController = FindOrAdd<NetworkPartyController>();
		networkStats = FindOrAdd<NetworkStats>();
		clock = serverController.Clock;

		EnableComponents();
	}

	/// <summary>
	/// Switches every controller on. Also called by the server controller after a level load, which
	/// drops the controllers' subscriptions to its events together with the scene's.
	/// </summary>
	internal void EnableComponents()
	{
		serverController.Enable();
		gameController.Enable();
		roomController.Enable();
		partyController.Enable();
		clock.Enable();
		networkStats.Enable();
	}

	private T FindOrAdd<T>() where T : Component
	{
		T l_component = GetComponent<T>();
		if (l_component == null)
		{
			l_component = gameObject.AddComponent<T>();
		}
		return l_component;
	}
}
