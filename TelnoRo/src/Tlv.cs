/*
 * Holds a one-byte tag with a byte array value and converts it to and from a flat tag, length,
 * value byte layout.
 */
namespace TelnoRo
{
    public class Tlv
    {
        // Local definitions for TLV
        private byte tag;
        private byte length;
        private byte[] value;

        public Tlv()
        {
        }
        public Tlv(byte bTag, byte[] bValue)
        {
            tag = bTag;
            // The length is the byte cast of the array length, and serialization copies exactly
            // that many value bytes.
            length = (byte)bValue.Length;
            value = bValue;
        }
        public void SetTag(byte bTag)
        {
            tag = bTag;
        }
        public byte GetTag()
        {
            return tag;
        }
        public byte GetLength()
        {
            return length;
        }
        public void SetValue(byte[] bValue)
        {
            length = (byte)bValue.Length;
            value = bValue;
        }
        public byte[] GetValue()
        {
            return value;
        }

        /// <summary>
        /// Emits the tag, then the length, then the value bytes; for example, tag 0x3A with value
        /// {1,2,3} gives {0x3A, 3, 1, 2, 3}.
        /// </summary>
        public byte[] SerializeTlv()
        {
            byte[] arTlv = new byte[length + 2];
            arTlv[0] = tag;
            arTlv[1] = length;

            for (int i = 0; i < length; i++)
            {
                arTlv[i + 2] = value[i];
            }

            return arTlv;
        }

        /// <summary>
        /// Takes byte 0 as the tag and every byte after index 1 as the value, so the length comes
        /// from the buffer size and byte 1 is never read.
        /// </summary>
        public static Tlv GetTlv(byte[] tlvBuffer)
        {
            Tlv tlv = new Tlv();
            tlv.SetTag(tlvBuffer[0]);
            byte[] ar = new byte[tlvBuffer.Length - 2];
            for (int i = 0; i < tlvBuffer.Length - 2; i++)
            {
                ar[i] = tlvBuffer[i + 2];
            }
            tlv.SetValue(ar);

            return tlv;
        }
    }
}
