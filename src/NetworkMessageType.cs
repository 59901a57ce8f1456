/// <summary>
/// Codes under "a" of network messages that are not game plugin events. ConnectionRefusedPing has
/// the value of PlatformManager.Action.ConnectionRefusedForMaxPing, the platform action that
/// reports a connection refused for its ping.
/// </summary>
public enum NetworkMessageType : byte
{
	ConnectionRefusedPing = (byte)com.branevia.platform.PlatformManager.Action.ConnectionRefusedForMaxPing
}
