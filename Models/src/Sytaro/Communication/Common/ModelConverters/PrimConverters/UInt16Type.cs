namespace Sytaro.Communication.Common.ModelConverters.PrimConverters
{
    /// <summary>
    /// Two bytes, little-endian, as every multi-byte field of the lock bundles: 0x1234 gives 34 12.
    /// </summary>
    public static class UInt16Type
    {
        public static byte[] GetBytes(ushort value)
        {
            return new byte[] { (byte)(value & 0xFF), (byte)(value >> 8) };
        }

        /// <summary>
        /// Reads the first two bytes; fewer than two throws.
        /// </summary>
        public static ushort GetValue(byte[] bytes)
        {
            return (ushort)(bytes[0] | (bytes[1] << 8));
        }
    }
}
