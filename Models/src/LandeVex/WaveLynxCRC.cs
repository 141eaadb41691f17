namespace LandeVex
{
    /// <summary>
    /// The card file CRC under the encoder maker's name; the same CRC-16 as TalraRexCRC.
    /// </summary>
    public class WaveLynxCRC
    {
        public static ushort CalculateCrc16(byte[] bytes)
        {
            return TalraRexCRC.CalculateCrc16(bytes);
        }
    }
}
