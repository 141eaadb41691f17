/*
 * Packs a Delay into a single byte, with the amount in the bits below bit index 7 and the unit in
 * bit index 7. SerializeToByte and DeserializeByte are public so a Delay can also be embedded as
 * one byte inside a larger record.
 */
using Models.OfflineLock;
using Sytaro.Communication.Common.ModelConverters.PrimConverters;

namespace Sytaro.Communication.Common.ModelConverters
{
    public class DelaySerializer : BaseProtobufSerializer<Delay>
    {
        public const int LENGTH = 1;

        public override byte[] Serialize(Delay delay)
        {
            return new byte[] { SerializeToByte(delay) };
        }

        public override Delay Deserialize(byte[] bytes)
        {
            // Only the first byte is read; any further bytes are ignored, and an empty array
            // throws.
            return DeserializeByte(bytes[0]);
        }

        public byte SerializeToByte(Delay delay)
        {
            //this method is here so that partial deserialize can call it.
            if (delay == null)
            {
                // A null delay serializes as a default Delay instead of failing.
                delay = new Delay();
            }

            byte returnByte = UInt8Type.GetByte((ushort)delay.Delay_);
            // Bit index 7 is set for minutes and left as written for seconds. Only amounts that
            // leave that bit clear decode back to the same amount and unit.
            returnByte = BitHelper.SetBitOnByte(returnByte, 7, delay.DelayUnits == Delay.Types.Units.Minutes);

            return returnByte;
        }

        public Delay DeserializeByte(byte b)
        {
            Delay delay = new Delay();

            var bits = BitHelper.GetBitsFromByte(b);
            delay.DelayUnits = bits[7] ? Delay.Types.Units.Minutes : Delay.Types.Units.Seconds;
            // The unit bit is cleared before rebuilding the byte, so it does not add to the
            // amount; 5 minutes decodes as 5, not 5 plus the flag.
            bits[7] = false;
            byte delayAsByte = BitHelper.SetBitsOnByte(0, bits);
            delay.Delay_ = UInt8Type.GetValue(delayAsByte);

            return delay;
        }
    }
}
