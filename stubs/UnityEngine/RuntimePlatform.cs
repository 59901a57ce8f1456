// Stand-in for the game engine's scripting API (UnityEngine): RuntimePlatform.
namespace UnityEngine
{
	/// <summary>The platform the player runs on (Application.platform).</summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		XBOX360 = 10,
		PS3 = 9,
		Android = 11,
		LinuxPlayer = 13,
		FlashPlayer = 15
	}
}
