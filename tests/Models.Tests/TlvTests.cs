using TelnoRo;
using Xunit;

namespace Models.Tests
{
    public class TlvTests
    {
        [Fact]
        public void Tlv_FramesTagLengthValueAndReadsItBack()
        {
            var bytes = new Tlv(0x3A, new byte[] { 1, 2, 3 }).SerializeTlv();

            Assert.Equal(new byte[] { 0x3A, 3, 1, 2, 3 }, bytes);
            var tlv = Tlv.GetTlv(bytes);
            Assert.Equal(0x3A, tlv.GetTag());
            Assert.Equal(3, tlv.GetLength());
            Assert.Equal(new byte[] { 1, 2, 3 }, tlv.GetValue());
        }
    }
}
