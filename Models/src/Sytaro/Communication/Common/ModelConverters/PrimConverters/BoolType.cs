namespace Sytaro.Communication.Common.ModelConverters.PrimConverters
{
    /// <summary>
    /// One byte: 1 for true, 0 for false; any nonzero byte reads as true.
    /// </summary>
    public static class BoolType
    {
        public static byte GetByte(bool value)
        {
            return (byte)(value ? 1 : 0);
        }

        public static bool GetValue(byte b)
        {
            return b != 0;
        }
    }
}
