// Stand-in for the game engine's scripting API (UnityEngine): SendMessageOptions.
namespace UnityEngine
{
	/// <summary>Whether a message sent by SendMessage/BroadcastMessage must find a receiver.</summary>
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
