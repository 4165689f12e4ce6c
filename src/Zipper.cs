/*
 * ZipString packs text into a Base64 string, and UnzipString turns that string back into the same
 * text.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// GZip over the UTF-8 bytes of the text; the packed form is Base64.
/// </summary>
public class Zipper
{
	public static string ZipString(string str)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(str);
		using (MemoryStream output = new MemoryStream())
		{
			using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
			{
				gzip.Write(bytes, 0, bytes.Length);
			}
			// This runs only after the inner using has disposed the GZipStream, which writes its
			// last block and the gzip footer; reading output earlier would give truncated data.
			return Convert.ToBase64String(output.ToArray());
		}
	}

	public static string UnzipString(string compressedText)
	{
		byte[] bytes = Convert.FromBase64String(compressedText);
		using (GZipStream gzip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
		using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
		{
			return reader.ReadToEnd();
		}
	}
}
