/*
 * Converts between byte arrays and lowercase hex strings, UTF-8 bytes and binary digit strings.
 * Some of these are provided as extension methods.
 */
using System;
using System.Linq;
using System.Text;

namespace Sytaro.Communication.Common {
	public static class SerializationHelper {
		public static string ByteArrayToHexString(byte[] ba) {
			if (ba == null) {
				return "";
			}

			// Each byte becomes two lowercase hex digits, so 10 gives "0a".
			StringBuilder sb = new StringBuilder(ba.Length * 2);
			foreach (byte b in ba)
				sb.AppendFormat("{0:x2}", b);
			return sb.ToString();
		}

		public static byte[] HexStringToByteArray(string hex) {
			if (hex == null) {
				return new byte[0];
			}

			// Reads one byte from each pair of characters. An odd length or a non-hex character
			// throws an exception.
			return Enumerable.Range(0, hex.Length)
							 .Where(x => x % 2 == 0)
							 .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
							 .ToArray();
		}

		public static byte[] StringToUTFByteArray(this string input) {
			byte[] bytes = Encoding.UTF8.GetBytes(input);
			// Turning the bytes into hex and back gives the same UTF-8 bytes again.
			string hexString = string.Concat(bytes.Select(b => b.ToString("x2")));
			byte[] finalBytes = Enumerable.Range(0, hexString.Length)
							 .Where(x => x % 2 == 0)
							 .Select(x => Convert.ToByte(hexString.Substring(x, 2), 16))
							 .ToArray();
			return finalBytes;
		}

		public static byte[] ToByteArray(this string hex) {
			return HexStringToByteArray(hex);
		}
		public static string ToHexString(this byte[] bytes) {
			return ByteArrayToHexString(bytes);
		}

		public static string BytesToBinaryString(byte[] bytes) {
			string binaryval = "";
			// Each byte becomes eight bits, with leading zeros kept, so 5 gives "00000101".
			binaryval = string.Concat(bytes.Select(b => Convert.ToString(b, 2).PadLeft(8, '0')));
			return binaryval;
		}
	}
}
