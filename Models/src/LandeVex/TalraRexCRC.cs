using Sytaro.Communication.Common.Helpers;

namespace LandeVex
{
    /// <summary>
    /// CRC-16 of the card user and privilege files. The card files carry the same CRC-16 as the
    /// lock bundles and credential structs (CRC).
    /// </summary>
    public class TalraRexCRC
    {
        public static ushort CalculateCrc16(byte[] bytes)
        {
            return CRC.CalculateCrc16(bytes);
        }
    }
}
