using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Sytaro.Firmware.Common.Models;

namespace Sytaro.Firmware.Common
{
    /// <summary>
    /// Reads firmware files: a length-delimited header message (varint length, then a
    /// ControllerFirmwareProto or OfflineLockFirmwareProto, as WriteDelimitedTo writes it),
    /// followed by the firmware binary. The header's ValidationHash is the MD5 of that binary in
    /// lowercase hex, as GetHashFromBinary gives it.
    /// </summary>
    public static class FirmwareHelper
    {
        public static ControllerFirmwareProto ReadControllerFirmwareProtoFromStream(Stream stream)
        {
            return ControllerFirmwareProto.Parser.ParseDelimitedFrom(stream);
        }

        public static OfflineLockFirmwareProto ReadOfflineLockFirmwareProtoFromStream(Stream stream)
        {
            return OfflineLockFirmwareProto.Parser.ParseDelimitedFrom(stream);
        }

        /// <summary>
        /// Offset of the firmware binary: the size of the header's length prefix plus the header
        /// length. Reads the prefix from the start of the stream, wherever the stream stands.
        /// </summary>
        public static int ReadFirmwareIndexFromStream(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            int length = 0;
            int shift = 0;
            int b;
            do
            {
                b = stream.ReadByte();
                if (b < 0)
                {
                    throw new InvalidDataException("Firmware file ends inside its header length");
                }
                length |= (b & 0x7F) << shift;
                shift += 7;
            } while ((b & 0x80) != 0);

            return (int)stream.Position + length;
        }

        public static string GetHashFromBinary(byte[] binary)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(binary))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Splits a raw version such as "1.2.3" on dots into exactly count numbers (1, 2, 3);
        /// missing parts give 0, and each part counts its leading digits only ("3-beta" gives 3).
        /// </summary>
        public static List<int> GetVersionNumberListFromString(string rawVersion, int count)
        {
            var parts = rawVersion.Split('.');
            var numbers = new List<int>();
            for (int i = 0; i < count; i++)
            {
                int number = 0;
                if (i < parts.Length)
                {
                    foreach (char c in parts[i].Trim())
                    {
                        if (c < '0' || c > '9') break;
                        number = (number * 10) + (c - '0');
                    }
                }
                numbers.Add(number);
            }

            return numbers;
        }
    }
}
