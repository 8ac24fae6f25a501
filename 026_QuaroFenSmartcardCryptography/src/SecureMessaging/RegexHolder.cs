using System;
using System.Text;
using System.Text.RegularExpressions;

namespace QuaroFen.Smartcard.Cryptography.SecureMessaging
{
	/// <summary>
	/// Byte helpers of <see cref="BasicAccessControl"/>. A string of hex digit pairs is read as
	/// hex; any other string (an MRZ) as ASCII, with characters below the space turned into the
	/// filler '&lt;'.
	/// </summary>
	internal static class RegexHolder
	{
		private static readonly Regex HexPairs = new Regex("^([0-9A-Fa-f]{2})*$");

		public static byte[] ToBytes(string text)
		{
			if (HexPairs.IsMatch(text))
				return Util.HexStringToByteArray(text);

			byte[] result = Encoding.ASCII.GetBytes(text);
			for (int i = 0; i < result.Length; i++)
			{
				if (result[i] < (byte)' ')
					result[i] = (byte)'<';
			}
			return result;
		}

		public static string ToHexString(byte[] data)
		{
			return Util.ByteArrayToHexString(data);
		}

		/// <summary>
		/// The bytes as hex.
		/// </summary>
		public static string GetString(byte[] data, int offset, int length)
		{
			return Util.ByteArrayToHexString(data, offset, length);
		}

		/// <summary>
		/// Compares all of a from aOffset on with as many bytes of b from bOffset on.
		/// </summary>
		public static bool Equals(byte[] a, int aOffset, byte[] b, int bOffset)
		{
			return Equals(a, aOffset, b, bOffset, a.Length - aOffset);
		}

		public static bool Equals(byte[] a, int aOffset, byte[] b, int bOffset, int length)
		{
			if (a.Length - aOffset < length || b.Length - bOffset < length)
				return false;
			for (int i = 0; i < length; i++)
			{
				if (a[aOffset + i] != b[bOffset + i])
					return false;
			}
			return true;
		}

		public static byte[] Xor(byte[] a, int aOffset, byte[] b, int bOffset, int length)
		{
			byte[] result = new byte[length];
			for (int i = 0; i < length; i++)
				result[i] = (byte)(a[aOffset + i] ^ b[bOffset + i]);
			return result;
		}

		/// <summary>
		/// The smallest multiple of blockSize that is not below value.
		/// </summary>
		public static int RoundUp(int blockSize, int value)
		{
			return (value + blockSize - 1) / blockSize * blockSize;
		}
	}
}
