namespace Sytaro.Communication.Common.ModelConverters.PrimConverters
{
    /// <summary>
    /// Bit access on one byte; index 0 is the least significant bit.
    /// </summary>
    public static class BitHelper
    {
        public static bool[] GetBitsFromByte(byte b)
        {
            bool[] bits = new bool[8];
            for (int i = 0; i < 8; i++)
            {
                bits[i] = (b & (1 << i)) != 0;
            }

            return bits;
        }

        public static byte SetBitOnByte(byte b, int position, bool value)
        {
            return value ? (byte)(b | (1 << position)) : (byte)(b & ~(1 << position));
        }

        /// <summary>
        /// Sets bit i to bits[i] for each given bit; bits the array does not reach keep their
        /// value in b.
        /// </summary>
        public static byte SetBitsOnByte(byte b, bool[] bits)
        {
            for (int i = 0; i < bits.Length && i < 8; i++)
            {
                b = SetBitOnByte(b, i, bits[i]);
            }

            return b;
        }
    }
}
