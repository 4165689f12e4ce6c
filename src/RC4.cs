using System;
using System.Text;

/// <summary>
/// RC4 stream cipher over the UTF-8 bytes of the text; the cipher text is Base64.
/// </summary>
public class RC4
{
	public static string Encrypt(string key, string data)
	{
		return Convert.ToBase64String(apply(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(data)));
	}

	public static string Decrypt(string key, string data)
	{
		return Encoding.UTF8.GetString(apply(Encoding.UTF8.GetBytes(key), Convert.FromBase64String(data)));
	}

	private static byte[] apply(byte[] key, byte[] data)
	{
		byte[] s = new byte[256];
		for (int i = 0; i < 256; i++)
			s[i] = (byte)i;

		// Key scheduling.
		for (int i = 0, j = 0; i < 256; i++)
		{
			j = (j + s[i] + key[i % key.Length]) & 255;
			byte t = s[i]; s[i] = s[j]; s[j] = t;
		}

		// The key stream is XORed onto the data, so the same call decrypts.
		byte[] result = new byte[data.Length];
		for (int k = 0, i = 0, j = 0; k < data.Length; k++)
		{
			i = (i + 1) & 255;
			j = (j + s[i]) & 255;
			byte t = s[i]; s[i] = s[j]; s[j] = t;
			result[k] = (byte)(data[k] ^ s[(s[i] + s[j]) & 255]);
		}
		return result;
	}
}
