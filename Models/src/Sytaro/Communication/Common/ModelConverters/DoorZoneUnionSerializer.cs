using Models.OfflineLock;
using System;
using System.Linq;

namespace Sytaro.Communication.Common.ModelConverters
{
    /// <summary>
    /// Four bytes, little-endian: bit 0 marks Zone when set, the number occupies the upper 31 bits.
    /// </summary>
    public class DoorZoneUnionSerializer : BaseProtobufSerializer<DoorZoneUnion>
    {
        public const int LENGTH = 4;
        public override byte[] Serialize(DoorZoneUnion doorZoneUnion)
        {
            byte[] bytes = new byte[LENGTH];

            //shift left one to make room for the one bit declaring Door/Zone
            uint n = doorZoneUnion.Number << 1;

            bytes[0] = (byte)(n & 0x000000FF);

            bytes[1] = (byte)((n & 0x0000FF00) >> 8);

            bytes[2] = (byte)((n & 0x00FF0000) >> 16);

            bytes[3] = (byte)((n & 0xFF000000) >> 24);

            if (doorZoneUnion.Type == DoorZoneUnion.Types.DZType.Zone)
            {
                bytes[0] |= 1;
            }

            return bytes;
        }

        public override DoorZoneUnion Deserialize(byte[] bytes)
        {
            DoorZoneUnion dz = new DoorZoneUnion();

            if (BitConverter.IsLittleEndian == false)
            {
                // Reverses the caller's array in place on big-endian hosts so the little-endian
                // bytes decode correctly.
                Array.Reverse(bytes);
            }
            
            // Needs at least four bytes from index 0 or this throws.
            UInt32 allParts = BitConverter.ToUInt32(bytes, 0);

            bool isZone = (allParts & 0x00000001) != 0;

            if (isZone)
            {
                dz.Type = DoorZoneUnion.Types.DZType.Zone;
            }
            else
            {
                dz.Type = DoorZoneUnion.Types.DZType.Door;
            }

            dz.Number = allParts >> 1;

            return dz;
        }

        private int GetBit(byte n, int k)
        {
            // Shift n to the right by k positions. At this point the value of k's bit equals LSB bit.
            n >>= k;

            // Get LSB.
            return n & 1;
        }
    }
}
