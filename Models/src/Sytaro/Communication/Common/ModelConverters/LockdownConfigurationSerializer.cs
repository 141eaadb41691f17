/*
 * Packs a lockdown configuration into one byte. The cancel delay value is written first, then bit
 * 5 marks minutes versus seconds, bit 6 marks egress cancelling and bit 7 marks pass-through
 * cancelling, with bits numbered as BitHelper numbers them. Deserialize reads the first array
 * element and recovers the delay from the bits left after clearing 5 to 7.
 */
using Models.OfflineLock;
using Models.Shared;
using Sytaro.Communication.Common.ModelConverters.PrimConverters;

namespace Sytaro.Communication.Common.ModelConverters
{
    public class LockdownConfigurationSerializer : BaseProtobufSerializer<LockdownConfiguration>
    {
        public const int LENGTH = 1;

        public override byte[] Serialize(LockdownConfiguration message)
        {
            return new byte[] { this.SerializeToByte(message) };
        }

        public override LockdownConfiguration Deserialize(byte[] bytes)
        {
            return this.DeserializeByte(bytes[0]);
        }

        public byte SerializeToByte(LockdownConfiguration lockdownConfig)
        {
            // A null configuration or null delay falls back to a default; the delay default is
            // written into the caller's object.
            if (lockdownConfig == null)
            {
                lockdownConfig = new LockdownConfiguration();
            }

            if (lockdownConfig.LockDownCancelDelay == null)
            {
                lockdownConfig.LockDownCancelDelay = new Delay();
            }

            byte b = UInt8Type.GetByte((ushort)lockdownConfig.LockDownCancelDelay.Delay_);

            // Any unit other than Minutes leaves bit 5 clear and is read back as seconds.
            bool delayIsMinutes = lockdownConfig.LockDownCancelDelay.DelayUnits == Delay.Types.Units.Minutes ? true : false;

            b = BitHelper.SetBitOnByte(b, 5, delayIsMinutes);

            b = BitHelper.SetBitOnByte(b, 6, lockdownConfig.EgressCancelsLockdown);
            b = BitHelper.SetBitOnByte(b, 7, lockdownConfig.PassThroughCancelsLockdown);

            return b;
        }

        public LockdownConfiguration DeserializeByte(byte b)
        {
            LockdownConfiguration lockdownConfig = new LockdownConfiguration();
            bool[] bits = BitHelper.GetBitsFromByte(b);

            lockdownConfig.PassThroughCancelsLockdown = bits[7];
            lockdownConfig.EgressCancelsLockdown = bits[6];
            lockdownConfig.LockDownCancelDelay = new Delay();
            lockdownConfig.LockDownCancelDelay.DelayUnits = bits[5] == false ? Delay.Types.Units.Seconds : Delay.Types.Units.Minutes;


            // With the flags cleared, a byte carrying delay 10 with bits 5 and 6 set decodes to 10
            // minutes, with egress cancelling and pass-through not cancelling.
            bits[7] = bits[6] = bits[5] = false;
            b = BitHelper.SetBitsOnByte(b, bits);
            lockdownConfig.LockDownCancelDelay.Delay_ = UInt8Type.GetValue(b);
            return lockdownConfig;
        }
    }
}
