/*
 * Decodes a lock advertisement payload into an AdvertisementData record. Byte 0 is skipped. Bytes
 * 1–4 form the nonce. Byte 7 carries eight lock status flags and byte 8 carries seven audit flags.
 * Bytes 5 and 6 are not read.
 */
using Sytaro.Communication.Common.Models.Adv;
using System;
using System.Linq;

namespace Sytaro.Communication.Common.ModelConverters
{
    public class AdvertismentDataSerializer
    {
        public AdvertisementData? Deserialize(byte[] bytes)
        {
            // Bytes 7 and 8 are the highest ones read, so at least 9 bytes are required. A shorter
            // payload gives null rather than throwing.
            if (bytes.Length < 9)
            {
                return null;
            }

            // Both flag arrays are indexed in the order BitHelper returns bits. Changing that
            // order would shift every flag below.
            bool[] BitArray0 = ModelConverters.PrimConverters.BitHelper.GetBitsFromByte(bytes[7]);
            bool[] BitArray1 = ModelConverters.PrimConverters.BitHelper.GetBitsFromByte(bytes[8]);

            // The nonce is rendered as uppercase hex without separators; bytes 0A 1B 2C 3D become
            // "0A1B2C3D".
            var nonceBytes = bytes.Skip(1).Take(4).ToArray();

            return new AdvertisementData()
            {
                Configured = BitArray0[0],
                MomentaryUnlock = BitArray0[1],
                DoorOpen = BitArray0[2],
                DoorUnlocked = BitArray0[3],
                Lockdown = BitArray0[4],
                LowBattery = BitArray0[5],
                CriticalBattery = BitArray0[6],
                ActiveREX = BitArray0[7],

                HasAnyAudit = BitArray1[0],
                HasAccessDeniedAudit = BitArray1[1],
                HasKeyOverrideAudit = BitArray1[2],
                HasLockdownAudit = BitArray1[3],
                HasBlocklistedCredentialAudit = BitArray1[4],
                HasDoorAlertAudit = BitArray1[5],
                HasSystemEventAudit = BitArray1[6],
                Nonce = BitConverter.ToString(nonceBytes).Replace("-","")
                // bytes[9] And bytes[10] Don't Need To Be Deserialized
    };
        }
    }
}
