using System;
using Google.Protobuf;

namespace Sytaro.Communication.Common
{
    /// <summary>
    /// Guids on the wire as 16-byte UUIDs in RFC 4122 (big-endian) order, the order of the Guid's
    /// text: "00112233-4455-6677-8899-aabbccddeeff" is the bytes 00 11 22 ... ff.
    /// </summary>
    public static class GuidHelper
    {
        public static ByteString GetUuidByteStringFromGuid(Guid guid)
        {
            return ByteString.CopyFrom(SerializationHelper.HexStringToByteArray(guid.ToString("N")));
        }

        /// <summary>
        /// Anything but 16 bytes throws an ArgumentException.
        /// </summary>
        public static Guid GetGuidFromUuidByteArray(byte[] uuid)
        {
            if (uuid == null || uuid.Length != 16)
                throw new ArgumentException("A UUID has 16 bytes.", nameof(uuid));
            return new Guid(SerializationHelper.ByteArrayToHexString(uuid));
        }

        public static Guid GetGuidFromUuidByteString(ByteString uuid)
        {
            return GetGuidFromUuidByteArray(uuid.ToByteArray());
        }
    }
}
