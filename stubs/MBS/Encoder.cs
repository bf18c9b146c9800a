// Stand-in for the MBS plug-in's Encoder: MD5 hex digests and Base64 of UTF-8 text.
using System;
using System.Text;

namespace MBS
{
	public static class Encoder
	{
		public static string MD5(string text)
		{
			return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		public static string Base64Encode(string text) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)); }

		public static string Base64Decode(string text) { return Encoding.UTF8.GetString(Convert.FromBase64String(text)); }
	}
}
