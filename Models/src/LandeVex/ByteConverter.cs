/*
 * Converts hex strings to and from byte arrays and packs integers into fixed-width byte sequences
 * whose order does not depend on the host's endianness.
 */
using System;

namespace LandeVex {
    public class ByteConverter {
        public static byte[] StringToByteArray(string hex) {
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }

        public static string ByteArrayToHexString(byte[] bytes) {
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        public static byte GetByteLength8(int length) {
            if (length > 0) {
                byte[] lenBytes = BitConverter.GetBytes(length);
                // After reversal the array is big-endian, so the last element is the low byte: 300
                // (0x12C) gives 0x2C; non-positive lengths give 0.
                if (BitConverter.IsLittleEndian) {
                    Array.Reverse(lenBytes);
                }
                return lenBytes[lenBytes.Length - 1];
            }
            return 0;
        }

        public static byte[] GetByteLength16(int length) {
            if (length > 0) {
                byte[] lenBytes = BitConverter.GetBytes(length);
                if (BitConverter.IsLittleEndian) {
                    Array.Reverse(lenBytes);
                }
                // Two low-order bytes, high first: 300 gives {0x01, 0x2C}.
                return new byte[] { lenBytes[lenBytes.Length - 2], lenBytes[lenBytes.Length - 1] };
            }
            return new byte[2];
        }

        public static byte[] GetLittleEndianShort(ushort input) {
            var bytes = BitConverter.GetBytes(input);
            // Low byte first on any host: 0x1234 gives {0x34, 0x12}.
            if (!BitConverter.IsLittleEndian) {
                Array.Reverse(bytes);
            }

            return bytes;
        }
    }
}
