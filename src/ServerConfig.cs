/*
 * Holds one server's settings: environment type, name, description, IP address and port.
 */
using UnityEngine;

public class ServerConfig : ScriptableObject 
{
    public enum ServerType
    {
        Development,
        Staging,
        Live
    }

    public ServerType serverType = ServerType.Development;
    public string ServerName = null;
    public string ServerDescription = null;
	public string ServerIP = null;
    public int ServerPort = 0;
}
