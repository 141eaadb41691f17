namespace Sytaro.Communication.Common.Helpers
{
    /// <summary>
    /// CRC-16 of the lock bundles and credential file structs: polynomial 0x1021, initial value
    /// 0xFFFF, no reflection (CRC-16/CCITT-FALSE; "123456789" gives 0x29B1).
    /// </summary>
    public static class CRC
    {
        public static ushort CalculateCrc16(byte[] bytes)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in bytes)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }

            return crc;
        }

        /// <summary>
        /// Low byte first, the order the bundles and card files carry it: 0x1234 gives 34 12.
        /// </summary>
        public static byte[] GetCrcBytes(ushort crc)
        {
            return new byte[] { (byte)(crc & 0x00FF), (byte)((crc & 0xFF00) >> 8) };
        }
    }
}
