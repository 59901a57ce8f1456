// Stand-in for the game engine's scripting API (UnityEngine): KeyCode (the keys the game names, with the engine's values).
namespace UnityEngine
{
	/// <summary>Keyboard keys and mouse buttons.</summary>
	public enum KeyCode
	{
		None = 0,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Minus = 45,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha9 = 57,
		Equals = 61,
		A = 97,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		K = 107,
		L = 108,
		M = 109,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		V = 118,
		W = 119,
		Y = 121,
		Keypad0 = 256,
		Keypad9 = 265,
		KeypadPlus = 270,
		KeypadEnter = 271,
		/// <summary>Named "f9" by Input.GetKeyDown(string) in the game.</summary>
		F9 = 290,
		LeftShift = 304,
		LeftControl = 306,
		Mouse0 = 323,
		Mouse1 = 324
	}
}
