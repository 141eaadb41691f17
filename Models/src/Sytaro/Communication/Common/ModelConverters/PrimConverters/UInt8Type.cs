namespace Sytaro.Communication.Common.ModelConverters.PrimConverters
{
    /// <summary>
    /// One unsigned byte of a lock bundle. Values above 255 keep their low 8 bits.
    /// </summary>
    public static class UInt8Type
    {
        public static byte GetByte(ushort value)
        {
            return (byte)(value & 0xFF);
        }

        public static ushort GetValue(byte b)
        {
            return b;
        }
    }
}
