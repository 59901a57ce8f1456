/*
 * Helpers that build a random string of letters and give the MD5 hash of a string as uppercase
 * hexadecimal.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class StringUtilities
{
	public static string RandomString(int size, bool lowerCase)
	{
		StringBuilder builder = new StringBuilder();
		Random random = new Random();
		for(int i = 0; i < size; i++)
		{
			// NextDouble is in [0, 1), so the code falls in 65..90, which is 'A' to 'Z'.
			char ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 65)));
			builder.Append(ch);
		}

		return lowerCase ? builder.ToString().ToLower() : builder.ToString();
	}
	
	public static string GetMD5Hash(string original)
	{
		MD5 md5 = MD5.Create();
		byte[] hash = md5.ComputeHash(Encoding.ASCII.GetBytes(original));
		
		StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // "X2" gives two uppercase hex digits per byte, so the 16-byte hash becomes 32
            // characters.
            sb.Append(hash[i].ToString("X2"));
        }

        return sb.ToString();

	}
}
