namespace Sytaro.Communication.Common.ModelConverters.PrimConverters
{
    /// <summary>
    /// Four bytes, little-endian, so byte 0 holds the lowest 8 bits.
    /// </summary>
    public static class UInt32Type
    {
        public static byte[] GetBytes(uint value)
        {
            return new byte[] { (byte)(value & 0xFF), (byte)((value >> 8) & 0xFF), (byte)((value >> 16) & 0xFF), (byte)(value >> 24) };
        }

        /// <summary>
        /// Reads the first four bytes; fewer than four throws.
        /// </summary>
        public static uint GetValue(byte[] bytes)
        {
            return (uint)(bytes[0] | (bytes[1] << 8) | (bytes[2] << 16) | (bytes[3] << 24));
        }
    }
}
