/*
 * Packs an anti-passback configuration into one byte and back. The timeout delay value is written
 * first, then bit 5 (as BitHelper numbers bits) marks exit versus entry, and bits 6 and 7 encode
 * the passback type. Deserialize reads only the first array element and recovers the delay from
 * the bits left after clearing 5 to 7.
 */
using Models.OfflineLock;
using Models.Shared;
using Sytaro.Communication.Common.ModelConverters.PrimConverters;

namespace Sytaro.Communication.Common.ModelConverters
{
    public class AntiPassbackConfigurationSerializer : BaseProtobufSerializer<AntiPassbackConfiguration>
    {
        public const int LENGTH = 1;

        public override byte[] Serialize(AntiPassbackConfiguration antiPassbackConfig)
        {
            return new byte[] { this.SerializeToByte(antiPassbackConfig) };
        }

        public override AntiPassbackConfiguration Deserialize(byte[] bytes)
        {
            return this.DeserializeByte(bytes[0]);
        }

        public byte SerializeToByte(AntiPassbackConfiguration antiPassbackConfig)
        {
            // A null configuration or null delay is replaced with a default; the delay default is
            // assigned into the caller's object.
            if (antiPassbackConfig == null)
            {
                antiPassbackConfig = new AntiPassbackConfiguration();
            }

            if (antiPassbackConfig.TimeoutPeriodDelay == null)
            {
                antiPassbackConfig.TimeoutPeriodDelay = new Delay();
            }

            // Delay units are not written, only the number. The flag writes below overwrite bits 5
            // to 7 of this value.
            byte b = UInt8Type.GetByte((ushort)antiPassbackConfig.TimeoutPeriodDelay.Delay_);
            b = BitHelper.SetBitOnByte(b, 5, antiPassbackConfig.DoorEntryOrExit == AntiPassbackConfiguration.Types.EntryExit.Exit);

            // Bits 6 and 7 hold the type: both clear is None, only 6 is Timed and only 7 is Fixed.
            // Any other enum value is written as None, so both bits set is never produced here.
            switch (antiPassbackConfig.AntiPassbackType)
            {
                case AntiPassbackConfiguration.Types.AntiPassbackType.None:
                    b = BitHelper.SetBitOnByte(b, 6, false);
                    b = BitHelper.SetBitOnByte(b, 7, false);
                    break;
                case AntiPassbackConfiguration.Types.AntiPassbackType.Timed:
                    b = BitHelper.SetBitOnByte(b, 6, true);
                    b = BitHelper.SetBitOnByte(b, 7, false);
                    break;
                case AntiPassbackConfiguration.Types.AntiPassbackType.Fixed:
                    b = BitHelper.SetBitOnByte(b, 6, false);
                    b = BitHelper.SetBitOnByte(b, 7, true);
                    break;
                default:
                    b = BitHelper.SetBitOnByte(b, 6, false);
                    b = BitHelper.SetBitOnByte(b, 7, false);
                    break;
            }

            return b;
        }


        public AntiPassbackConfiguration DeserializeByte(byte b)
        {
            AntiPassbackConfiguration antiPassbackConfig = new AntiPassbackConfiguration();
            bool[] bits = BitHelper.GetBitsFromByte(b);

            if (bits[6] == false && bits[7] == false)
            {
                antiPassbackConfig.AntiPassbackType = AntiPassbackConfiguration.Types.AntiPassbackType.None;
            }
            else if (bits[6] == true && bits[7] == false)
            {
                antiPassbackConfig.AntiPassbackType = AntiPassbackConfiguration.Types.AntiPassbackType.Timed;
            }
            else if (bits[6] == false && bits[7] == true)
            {
                antiPassbackConfig.AntiPassbackType = AntiPassbackConfiguration.Types.AntiPassbackType.Fixed;
            }
            else
            {
                // Both bits set is read back as None.
                antiPassbackConfig.AntiPassbackType = AntiPassbackConfiguration.Types.AntiPassbackType.None;
            }

            // A clear bit 5 gives entry/exit value 0 and a set bit gives value 1, mirroring the
            // Exit test in SerializeToByte.
            antiPassbackConfig.DoorEntryOrExit = (AntiPassbackConfiguration.Types.EntryExit)(bits[5] == false ? 0 : 1);

            antiPassbackConfig.TimeoutPeriodDelay = new Delay();
            // The byte carries no units, so the delay always comes back in minutes.
            antiPassbackConfig.TimeoutPeriodDelay.DelayUnits = Delay.Types.Units.Minutes;


            // Clearing the flag bits leaves only the delay. For example, a Timed exit with delay 3
            // decodes to Timed, value 1 and 3 minutes, as long as the delay used none of bits 5 to
            // 7.
            bits[7] = bits[6] = bits[5] = false;
            b = BitHelper.SetBitsOnByte(b, bits);
            antiPassbackConfig.TimeoutPeriodDelay.Delay_ = UInt8Type.GetValue(b);
            return antiPassbackConfig;
        }
    }
}
