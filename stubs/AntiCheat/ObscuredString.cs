// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat): ObscuredString.EncryptDecrypt only. It decodes nothing: data the code hides from readers stays hidden, so the call throws.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Stand-in that refuses to decode: EncryptDecrypt throws NotSupportedException.
	/// </summary>
	public sealed class ObscuredString
	{
		/// <summary>
		/// Always throws: the stand-in holds no decoder for the toolkit's obscured strings.
		/// </summary>
		public static string EncryptDecrypt(string p_value, string p_key)
		{
			throw new NotSupportedException("ObscuredString.EncryptDecrypt: the anti-cheat stand-in does not decode obscured data.");
		}
	}
}
