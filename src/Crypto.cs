/*
 * Static helpers that obscure data: a random per-run mask for integers, a key-cycled XOR and a
 * byte checksum over arrays that share a key hashed once in the static constructor, Triple DES
 * string encryption to and from Base64, and a lowercase hex MD5 digest.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class Crypto {

    private static int m_Mask;

    private static byte[] m_keyArray;
    static Crypto()
    {
        // The mask is between 0 and 0xFFFFFF and differs on every run, so XORInt flips only the
        // low 24 bits and its values only round-trip within the same run.
        m_Mask = (int)(UnityEngine.Random.value * 0xFFFFFF);
		var md5 = new MD5CryptoServiceProvider();
		m_keyArray = md5.ComputeHash(Encoding.UTF8.GetBytes("SPOOF_KEY_PLACEHOLDER"));
		md5.Clear();        
	}
    public static void Spoof(byte[] p_array)
    {
        for (int i = 0; i < p_array.Length; i++)
        {
            // XOR with the same key stream undoes itself, so calling Spoof twice restores the
            // array; with a 16-byte MD5 key, index 16 reuses key byte 0.
            p_array[i] = (byte)(p_array[i] ^ m_keyArray[i % m_keyArray.Length]);
        }
    }
    public static byte Checksum(byte[] p_array)
    {
        byte value = 0;
        for (int i = 0; i < p_array.Length; i++)
        {
            // Each byte is multiplied by its key byte and the low 8 bits are folded in by XOR; an
            // empty array yields 0.
            value = (byte)((value ^ (p_array[i] * m_keyArray[i % m_keyArray.Length] & 0xFF)) & 0xFF);
        }
        return value;
    }

    public static string Encrypt (string toEncrypt) {
		if (String.IsNullOrEmpty(toEncrypt)){
			return toEncrypt;
		}
		byte[] keyArray;
		byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
		
		var md5 = new MD5CryptoServiceProvider();
		// The 16-byte MD5 result serves as a two-key Triple DES key; Decrypt derives the same key
		// and uses the same ECB and PKCS7 settings, which round-tripping depends on.
		keyArray = md5.ComputeHash(Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER"));
		md5.Clear();
		
		var tdes = new TripleDESCryptoServiceProvider();
		tdes.Key = keyArray;
		tdes.Mode = CipherMode.ECB;
		tdes.Padding = PaddingMode.PKCS7;
		
		ICryptoTransform encryptor = tdes.CreateEncryptor ();
		byte[] resultArray = encryptor.TransformFinalBlock (toEncryptArray, 0, toEncryptArray.Length);
		tdes.Clear();
		return Convert.ToBase64String(resultArray, 0, resultArray.Length) ;
	}
	
	public static string Decrypt (string cipherString) {
		if (String.IsNullOrEmpty(cipherString)){
			// Unlike Encrypt, which hands back null or empty input unchanged, this always returns
			// an empty string for null or empty input.
			return String.Empty;
		}
		byte[] keyArray;
		byte[] toDecryptArray = Convert.FromBase64String(cipherString);

        var md5 = new MD5CryptoServiceProvider();
		keyArray = md5.ComputeHash(Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER"));
		md5.Clear();		
		
		var tdes = new TripleDESCryptoServiceProvider();
		tdes.Key = keyArray;
		tdes.Mode = CipherMode.ECB;
		tdes.Padding = PaddingMode.PKCS7;
		
		ICryptoTransform decryptor = tdes.CreateDecryptor ();
		byte[] resultArray = decryptor.TransformFinalBlock (toDecryptArray, 0, toDecryptArray.Length);
		tdes.Clear();
		return Encoding.UTF8.GetString(resultArray) ;
	}
		
	public static string ComputeMD5Hash (string input){
		MD5 md5 = System.Security.Cryptography.MD5.Create();
		byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
		byte[] hash = md5.ComputeHash(inputBytes);
		
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0; i < hash.Length; i++){
			sb.Append(hash[i].ToString("X2"));
		}
		// The 16-byte digest becomes 32 lowercase hex characters; the input is read as ASCII, so
		// non-ASCII characters are replaced before hashing.
		return sb.ToString().ToLower();
	}

    public static int XORInt(int p_value)
    {
        return p_value ^ m_Mask;
    }
}
